/*
 * Ties a dialog's build scope to disposal: the constructor records the dialog and calls
 * BeginScope, and disposing calls EndScope on it, so a using block keeps the push and pop paired.
 */
using Utilities;

namespace Native {
    /// <summary>
    /// Begins the scope of a dialog and ends it when disposed.
    /// </summary>
    public class LayoutScope : DisposableBase {
        private DialogBase owner = null!;

        public DialogBase GetOwner() {
            return owner;
        }

        public void SetOwner(DialogBase value) {
            owner = value;
        }

        public LayoutScope(DialogBase owner) {
            SetOwner(owner);
            owner.BeginScope();
        }

        protected override void ReleaseResources(bool disposing) {
            GetOwner().EndScope();
        }
    }
}
