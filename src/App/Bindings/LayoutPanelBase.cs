/*
 * Builds a dialog page from flags. ArrangeLayout can wrap everything in a scrolling PagePanel,
 * then adds a header row, the body from ArrangeBody and a footer with the standard buttons, in
 * that order. ArrangeBody creates the grid that becomes the dialog's container, with an optional
 * sidebar beside it.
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

        private bool useGrid = true;

        private bool fileButtons;

        private bool valueButton;

        private int columnCount = 1;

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
        /// GetAutoScroll() returns the autoScroll flag, and SetAutoScroll(bool) below sets it.
        /// </summary>
        public bool GetAutoScroll()
        {
            return autoScroll;
        }

        public void SetAutoScroll(bool value)
        {
            autoScroll = value;
        }

        /// <summary>
        /// GetHasHeader() reads and SetHasHeader(bool) writes hasHeader; DialogBase's caching switch
        /// is left untouched.
        /// </summary>
        public bool GetHasHeader()
        {
            return hasHeader;
        }

        public void SetHasHeader(bool value)
        {
            hasHeader = value;
        }

        /// <summary>
        /// GetHasFooter() reads hasFooter; base.IsExpanded() reaches DialogBase's expand
        /// flag.
        /// </summary>
        public bool GetHasFooter()
        {
            return hasFooter;
        }

        public void SetHasFooter(bool value)
        {
            hasFooter = value;
        }

        public bool GetHasSidebar()
        {
            return hasSidebar;
        }

        public void SetHasSidebar(bool value)
        {
            hasSidebar = value;
        }

        public bool GetUseGrid()
        {
            return useGrid;
        }

        public void SetUseGrid(bool value)
        {
            useGrid = value;
        }

        /// <summary>
        /// GetFileButtons() reads fileButtons, set by SetFileButtons, and GetValueButton() reads
        /// valueButton, set by SetValueButton. Both are passed to AttachStandardButtons.
        /// </summary>
        public bool GetFileButtons()
        {
            return fileButtons;
        }

        public void SetFileButtons(bool value)
        {
            fileButtons = value;
        }

        public bool GetValueButton()
        {
            return valueButton;
        }

        public void SetValueButton(bool value)
        {
            valueButton = value;
        }

        /// <summary>
        /// GetColumnCount() reads columnCount, which defaults to 1, and GetBody() returns the
        /// scrolling body.
        /// </summary>
        public int GetColumnCount()
        {
            return columnCount;
        }

        public void SetColumnCount(int value)
        {
            columnCount = value;
        }

        public PagePanel GetBody()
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

            if (GetAutoScroll())
            {
                SetBody(new PagePanel(LayoutDirection.Vertical) { Margin = Padding.Empty });

                // For a ContainerBinding host, the binding's container is cleared first. The body
                // is then added straight to the host's controls, sized to the host and anchored to
                // stretch horizontally.
                if (container.Host is ContainerBinding binding)
                {
                    binding.SetPage(null);
                    container.Host.Controls.Add(GetBody());
                    GetBody().Size = container.Host.Size;
                    GetBody().Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                }
                else
                {
                    container.AddControl(GetBody());
                }

                content = GetBody().GetPage();
                ((FlowLayout)content).FlowDirection = LayoutDirection.Vertical;
            }
            else
            {
                content = container;
            }

            // The header is added before the body, at weight 0, with 8 pixels of padding.
            if (GetHasHeader())
            {
                LayoutContainer headerPanel = new FlowLayout(LayoutDirection.Horizontal);
                headerPanel.Padding = new Padding(8);
                SetHeader(headerPanel);
                content.AddContainer(GetHeader(), 0);
            }

            ArrangeBody(content);

            if (GetHasFooter())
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
                AttachStandardButtons(GetFooter()!, GetFileButtons(), GetValueButton());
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
            if (GetHasSidebar())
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
            return ControlBase.CreateGrid(GetUseGrid(), base.IsExpanded(), GetColumnCount());
        }
    }
}
