/*
 * A secondary window whose contents are laid out by a vertical flow, for pop-up pages.
 */
using System.Windows.Forms;
using Annotations;
using App.Controls2;

namespace Editors {
    public class BaseDialog : PageForm {
        public BaseDialog(LayoutContainer? layout) : base(layout ?? new FlowLayout(LayoutDirection.Vertical)) {
        }

        public LayoutContainer Page => GetPage();

        public void CenterOnScreen() {
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
