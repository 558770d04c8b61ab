/*
 * Pairs a control with a visibility flag. Its Owner() returns the flag and hides the base Owner()
 * that returns the control, so the result depends on the type of the reference used.
 */
using App.Codegen;

namespace Native {
    public class VisibilityHolder : ControlHolder {
        private bool visible;
        public VisibilityHolder(ControlBase f) : base(f) {
        }
        public bool Owner() => visible;
        public void Visible(bool f) => visible = f;
    }
}
