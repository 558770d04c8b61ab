/*
 * Builds a dialog page from flags. ArrangeLayout can wrap everything in a scrolling PagePanel,
 * then adds a header row, the body from ArrangeBody and a footer with the standard buttons, in
 * that order. ArrangeBody creates the grid that becomes the dialog's container, with an optional
 * sidebar beside it. The flag accessors hide DialogBase members of the same names with new, so
 * calls made through a DialogBase reference still reach the base members.
 */
using System.Windows.Forms;
using Annotations;
using App.Codegen;
using App.Controls2;
using Mapping;
using Native;

namespace App.Bindings
{
    /// <summary>
    /// A dialog that arranges an optional scrolling body, header, sidebar and button footer.
    /// </summary>
    public class LayoutPanelBase : DialogBase
    {
        private bool autoScroll;

        private bool hasHeader;

        private bool hasFooter = true;

        private bool hasSidebar;

        private bool showContent = true;

        private bool fileButtons;

        private bool valueButton;

        private int rowCount = 1;

        /// <summary>
        /// Assigned only by ArrangeLayout when autoScroll is on; until then it is null.
        /// </summary>
        private PagePanel body = null!;

        /// <summary>
        /// Header and sidebar stay null until ArrangeLayout or ArrangeBody creates them with the
        /// matching flag on.
        /// </summary>
        private LayoutContainer header = null!;

        private LayoutContainer? footer;

        private LayoutContainer sidebar = null!;

        /// <summary>
        /// Within this class GetHostControl() returns the autoScroll flag, and IsCompact(bool)
        /// below sets it.
        /// </summary>
        public new bool GetHostControl()
        {
            return autoScroll;
        }

        public new void IsCompact(bool value)
        {
            autoScroll = value;
        }

        /// <summary>
        /// CurrentHost() reads and SetIsCaching(bool) writes hasHeader; DialogBase's caching switch
        /// is left untouched.
        /// </summary>
        public new bool CurrentHost()
        {
            return hasHeader;
        }

        public new void SetIsCaching(bool value)
        {
            hasHeader = value;
        }

        /// <summary>
        /// LayoutData() reads hasFooter; base.IsExpanded() reaches DialogBase's expand
        /// flag.
        /// </summary>
        public new bool LayoutData()
        {
            return hasFooter;
        }

        public void SetHasFooter(bool value)
        {
            hasFooter = value;
        }

        public new bool IsCompact()
        {
            return hasSidebar;
        }

        public void SetHasSidebar(bool value)
        {
            hasSidebar = value;
        }

        public new bool GetIsCaching()
        {
            return showContent;
        }

        public void SetShowContent(bool value)
        {
            showContent = value;
        }

        /// <summary>
        /// GetParent() reads fileButtons, set by SetStretchFooter, and GetValueType() reads
        /// valueButton, set by SetFooterVisible. Both are passed to AttachStandardButtons.
        /// </summary>
        public new bool GetParent()
        {
            return fileButtons;
        }

        public void SetStretchFooter(bool value)
        {
            fileButtons = value;
        }

        public new bool GetValueType()
        {
            return valueButton;
        }

        public void SetFooterVisible(bool value)
        {
            valueButton = value;
        }

        /// <summary>
        /// GetCachedValue() reads rowCount, which defaults to 1, and GetInputDialog() returns the
        /// scrolling body.
        /// </summary>
        public new int GetCachedValue()
        {
            return rowCount;
        }

        public void SetRowCount(int value)
        {
            rowCount = value;
        }

        public new PagePanel GetInputDialog()
        {
            return body;
        }

        protected void SetBody(PagePanel value)
        {
            body = value;
        }

        public LayoutContainer GetHeader()
        {
            return header;
        }

        private void SetHeader(LayoutContainer value)
        {
            header = value;
        }

        public LayoutContainer? GetFooter()
        {
            return footer;
        }

        private void SetFooter(LayoutContainer value)
        {
            footer = value;
        }

        public LayoutContainer GetSidebar()
        {
            return sidebar;
        }

        private void SetSidebar(LayoutContainer value)
        {
            sidebar = value;
        }

        protected void ArrangeLayout(LayoutContainer container)
        {
            LayoutContainer content;

            if (GetHostControl())
            {
                SetBody(new PagePanel(LayoutDirection.Vertical) { Margin = Padding.Empty });

                // For a ContainerBinding host, the binding's container is cleared first. The body
                // is then added straight to the host's controls, sized to the host and anchored to
                // stretch horizontally.
                if (container.Host is ContainerBinding binding)
                {
                    binding.SetPage(null);
                    container.Host.Controls.Add(GetInputDialog());
                    GetInputDialog().Size = container.Host.Size;
                    GetInputDialog().Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                }
                else
                {
                    container.AddControl(GetInputDialog());
                }

                content = GetInputDialog().GetPage();
                ((FlowLayout)content).FlowDirection = LayoutDirection.Vertical;
            }
            else
            {
                content = container;
            }

            // The header is added before the body, at weight 0, with 8 pixels of padding.
            if (CurrentHost())
            {
                LayoutContainer headerPanel = new FlowLayout(LayoutDirection.Horizontal);
                headerPanel.Padding = new Padding(8);
                SetHeader(headerPanel);
                content.AddContainer(GetHeader(), 0);
            }

            ArrangeBody(content);

            if (LayoutData())
            {
                if (GetFooter() == null)
                {
                    LayoutContainer footerPanel = new SectionPanel(LayoutDirection.Horizontal, Palette.Footer);
                    footerPanel.Padding = new Padding(8);
                    SetFooter(footerPanel);
                }

                content.AddContainer(GetFooter()!, 0);
                // The footer's standard buttons always include Apply and Cancel; the file and
                // value buttons depend on the two flags.
                AttachStandardButtons(GetFooter()!, GetParent(), GetValueType());
            }
        }

        protected virtual void ArrangeBody(LayoutContainer parent)
        {
            // Setting the container here is what lets AddButton, AttachButtons and ShowMessage
            // place controls; an override must do the same for them to work.
            SetContainer(CreateLayout());
            GetContainer()!.Padding = new Padding(10);

            // With a sidebar, the body shares a horizontal row with it, and the sidebar comes
            // first at weight 0.
            if (IsCompact())
            {
                FlowLayout row = new(LayoutDirection.Horizontal);
                SetSidebar(new FlowLayout(LayoutDirection.Horizontal));
                row.AddContainer(GetSidebar(), 0);
                row.AddContainer(GetContainer()!);
                parent.AddContainer(row);
                return;
            }

            parent.AddContainer(GetContainer()!);
        }

        protected LayoutContainer CreateLayout()
        {
            return ControlBase.CreateGrid(GetIsCaching(), base.IsExpanded(), GetCachedValue());
        }
    }
}
