/*
 * Pairs a control with a visibility flag. IsVisible() returns the flag, and the base Owner()
 * returns the control.
 */
using App.Codegen;

namespace Native {
    public class VisibilityHolder : ControlHolder {
        private bool visible;
        public VisibilityHolder(ControlBase control) : base(control) {
        }
        public bool IsVisible() => visible;
        public void Visible(bool isVisible) => visible = isVisible;
    }
}
