/*
 * Shows its content inside a titled group box and places that box into a chosen container or,
 * failing that, into the parent's container.
 */
#nullable enable
using Annotations;
using App.Codegen;
using App.Controls2;
using Native;

namespace App.Bindings {
    public class ScrollablePanel : DialogBase {
        public LayoutContainer GetHostControl() => container;
        public void SetContainer(LayoutContainer g) => container = g;
        /// <summary>
        /// Holds where the group box goes. It is separate from the base content container that
        /// GetContainer() returns, and SetContainer on this type writes here.
        /// </summary>
        private LayoutContainer container;
        public LayoutDirection CurrentHost() => rootStyle;
        public void RootStyle(LayoutDirection g) => rootStyle = g;
        private LayoutDirection rootStyle;
        protected override void CreateControl() {
            var g = new PageGroupBox(LayoutDirection.Vertical, true) {
                Text = DefaultText(),
            };

            this.SetHostControl(g);

            // Content supplied beforehand is moved into the box's page; otherwise the page itself
            // becomes the content container.
            if (GetContainer() != null) {
                g.GetPage()?.AddContainer(GetContainer());
            } else {
                base.SetContainer(g.GetPage());
            }

            var r = GetHostControl() ?? GetParent()?.GetContainer();

            // With neither a target nor a parent container, the box is left unplaced.
            if (r == null) {
                return;
            }

            r.AddControl(g, 0);
        }
        public override void EndScope() {
            base.EndScope();

            if (base.GetHostControl() is PageGroupBox g) {

                // Runs after base.EndScope, so the page already holds its children when it is
                // measured.
                g.MinimumSize = g.GetPage().Measure();
            }
        }
    }
}
