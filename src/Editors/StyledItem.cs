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
        /// Forwards a string from StringTable as the first base argument and text as the second.
        /// </summary>
        public StyledItem(string text, int rowCount = 1, bool autoScroll = false, bool hasHeader = false, bool hasFooter = false, bool hasSidebar = false, bool showContent = false) : this(StringTable.GetString12(), text, rowCount, autoScroll, hasHeader, hasFooter, hasSidebar, showContent) {
        }
        public StyledItem(string key, string text, int rowCount = 1, bool autoScroll = false, bool hasHeader = false, bool hasFooter = false, bool hasSidebar = false, bool showContent = false) : base(key, text, rowCount, autoScroll, hasHeader, hasFooter, hasSidebar, showContent) {
            // A row count above one turns the content on unless showContent is set. For rowCount = 2
            // and showContent = false the content is shown; for rowCount = 1 the base setting stays.
            if (rowCount > 1 && !showContent) {
                this.SetShowContent(true);
            }
        }
        public StyledItem(string text, ItemKind kind) {
            this.DefaultText(text);

            // Both two-column kinds give two rows and a footer that exists but is hidden and not
            // stretched; other kinds set only the text.
            if (kind == ItemKind.TwoColumn || kind == ItemKind.TwoColumnCompact) {
                this.SetRowCount(2);
                this.SetShowContent(true);
                this.SetHasFooter(true);
                this.SetStretchFooter(false);
                this.SetFooterVisible(false);

                if (kind == ItemKind.TwoColumnCompact) {
                    this.IsCompact(true);
                }
            }
        }
    }
}
