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
        public LayoutContainer CurrentHost() => container;
        public void SetContainer(LayoutContainer g) => container = g;
        private LayoutContainer container;

        /// <summary>
        /// g is the caption, r the title and s the show-content flag; the footer and footer
        /// stretching are always turned off.
        /// </summary>
        public PaddedPanel(string? g = null, string? r = null, bool s = true) {
            this.Caption(g);
            this.DefaultText(r);
            this.SetUseGrid(s);
            this.SetHasFooter(false);
            this.SetFileButtons(false);
        }

        protected override void CreateControl() {
            var g = new PageGroupBox(LayoutDirection.Vertical, false) {
                Text = DefaultText(),
            };

            this.SetHostControl(g);

            var t = CurrentHost() ?? GetParent()?.GetContainer();

            // Unlike GroupBoxPanel, a missing target does not end the method, so the layout is
            // still arranged inside the unplaced box.
            if (t != null) {
                t.AddControl(g, 0);
            }

            this.ArrangeLayout(g.GetPage());
            // The non-null assertion relies on ArrangeLayout having set the container; the padding
            // is 10 on three sides and 40 on top.
            GetContainer()!.Padding = new Padding(10, 40, 10, 10);
        }
        public override void EndScope() {
            base.EndScope();

            if (GetHostControl() is PageGroupBox g) {

                g.MinimumSize = g.GetPage().Measure();
            }
        }
    }
}
