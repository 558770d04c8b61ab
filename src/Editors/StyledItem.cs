/*
 * Configures tab page dialogs either from constructor flags or from an ItemKind.
 */
#nullable enable
using Annotations;
using App.Codegen;
using Native;
using Resources;

namespace Editors {
    public class StyledItem : TabPageDialog {
        /// <summary>
        /// Forwards a string from StringTable as the first base argument and r as the second.
        /// </summary>
        public StyledItem(string r, int s = 1, bool t = false, bool u = false, bool v = false, bool w = false, bool x = false) : this(StringTable.GetString12(), r, s, t, u, v, w, x) {
        }
        public StyledItem(string r, string s, int t = 1, bool u = false, bool v = false, bool w = false, bool x = false, bool y = false) : base(r, s, t, u, v, w, x, y) {
            // A row count above one turns the content on unless y is set. For t = 2 and y = false
            // the content is shown; for t = 1 the base setting stays.
            if (t > 1 && !y) {
                this.SetUseGrid(true);
            }
        }
        public StyledItem(string r, ItemKind s) {
            this.DefaultText(r);

            // Both two-column kinds give two rows and a footer that exists but is hidden and not
            // stretched; other kinds set only the text.
            if (s == ItemKind.TwoColumn || s == ItemKind.TwoColumnCompact) {
                this.SetColumnCount(2);
                this.SetUseGrid(true);
                this.SetHasFooter(true);
                this.SetFileButtons(false);
                this.SetValueButton(false);

                if (s == ItemKind.TwoColumnCompact) {
                    this.SetAutoScroll(true);
                }
            }
        }
    }
}
