/*
 * After Reset, falls back to the parent's layout container when none was set, so its buttons and
 * messages are placed in the parent's layout.
 */
using Native;

namespace App.Bindings
{
    /// <summary>
    /// A dialog that uses the layout container of its parent when it has none of its own.
    /// </summary>
    public sealed class InheritedParentDialog : DialogBase
    {
        public override void Reset()
        {
            base.Reset();

            if (GetContainer() == null)
            {
                SetContainer(GetParent().GetContainer());
            }
        }
    }
}
