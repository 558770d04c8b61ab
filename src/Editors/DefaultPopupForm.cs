/*
 * A popup form with no caption or title and the show-content flag turned off.
 */
namespace Editors {
    public class DefaultPopupForm : PopupForm {
        public DefaultPopupForm() : base(null, null) {
            this.SetUseGrid(false);
        }
    }
}
