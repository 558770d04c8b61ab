/*
 * Builds a titled group box and adds it to a chosen container or to the parent's container. It
 * then lays out this panel's rows inside the box's page, with a larger top padding.
 */
#nullable enable
using Annotations;
using App.Bindings;
using App.Codegen;
using App.Controls2;
using Native;
using System.Windows.Forms;

namespace Editors {
    public class PaddedPanel : LayoutPanelBase {
        public LayoutContainer GetTargetContainer() => targetContainer;
        public void SetTargetContainer(LayoutContainer container) => targetContainer = container;
        private LayoutContainer targetContainer;

        /// <summary>
        /// caption is the caption, text the title and showContent the show-content flag; the footer
        /// and footer stretching are always turned off.
        /// </summary>
        public PaddedPanel(string? caption = null, string? text = null, bool useGrid = true) {
            this.Caption(caption);
            this.DefaultText(text);
            this.SetUseGrid(useGrid);
            this.SetHasFooter(false);
            this.SetFileButtons(false);
        }

        protected override void CreateControl() {
            var box = new PageGroupBox(LayoutDirection.Vertical, false) {
                Text = DefaultText(),
            };

            this.SetHostControl(box);

            var target = GetTargetContainer() ?? GetParent()?.GetContainer();

            // Unlike GroupBoxPanel, a missing target does not end the method, so the layout is
            // still arranged inside the unplaced box.
            if (target != null) {
                target.AddControl(box, 0);
            }

            this.ArrangeLayout(box.GetPage());
            // The non-null assertion relies on ArrangeLayout having set the container; the padding
            // is 10 on three sides and 40 on top.
            GetContainer()!.Padding = new Padding(10, 40, 10, 10);
        }
        public override void EndScope() {
            base.EndScope();

            if (GetHostControl() is PageGroupBox box) {

                box.MinimumSize = box.GetPage().Measure();
            }
        }
    }
}
