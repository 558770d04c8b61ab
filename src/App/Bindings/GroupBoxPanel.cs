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
    public class GroupBoxPanel : DialogBase {
        public LayoutContainer GetTarget() => container;
        public void SetTarget(LayoutContainer target) => container = target;
        /// <summary>
        /// Holds where the group box goes. It is separate from the base content container that
        /// GetContainer() returns, and SetTarget writes here.
        /// </summary>
        private LayoutContainer container;
        public LayoutDirection GetRootStyle() => rootStyle;
        public void SetRootStyle(LayoutDirection style) => rootStyle = style;
        private LayoutDirection rootStyle;
        protected override void CreateControl() {
            var box = new PageGroupBox(LayoutDirection.Vertical, true) {
                Text = DefaultText(),
            };

            this.SetHostControl(box);

            // Content supplied beforehand is moved into the box's page; otherwise the page itself
            // becomes the content container.
            if (GetContainer() != null) {
                box.GetPage()?.AddContainer(GetContainer());
            } else {
                base.SetContainer(box.GetPage());
            }

            var target = GetTarget() ?? GetParent()?.GetContainer();

            // With neither a target nor a parent container, the box is left unplaced.
            if (target == null) {
                return;
            }

            target.AddControl(box, 0);
        }
        public override void EndScope() {
            base.EndScope();

            if (base.GetHostControl() is PageGroupBox box) {

                // Runs after base.EndScope, so the page already holds its children when it is
                // measured.
                box.MinimumSize = box.GetPage().Measure();
            }
        }
    }
}
