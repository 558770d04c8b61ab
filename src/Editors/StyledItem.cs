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
        public StyledItem(string text, int columnCount = 1, bool autoScroll = false, bool hasHeader = false, bool hasFooter = false, bool hasSidebar = false, bool useGrid = false) : this(StringTable.GetString12(), text, columnCount, autoScroll, hasHeader, hasFooter, hasSidebar, useGrid) {
        }
        public StyledItem(string key, string text, int columnCount = 1, bool autoScroll = false, bool hasHeader = false, bool hasFooter = false, bool hasSidebar = false, bool useGrid = false) : base(key, text, columnCount, autoScroll, hasHeader, hasFooter, hasSidebar, useGrid) {
            // A column count above one turns the grid on unless useGrid is set. For columnCount = 2
            // and useGrid = false the grid is used; for columnCount = 1 the base setting stays.
            if (columnCount > 1 && !useGrid) {
                this.SetUseGrid(true);
            }
        }
        public StyledItem(string text, ItemKind kind) {
            this.DefaultText(text);

            // Both two-column kinds give two columns and a footer that exists but is hidden and not
            // stretched; other kinds set only the text.
            if (kind == ItemKind.TwoColumn || kind == ItemKind.TwoColumnCompact) {
                this.SetColumnCount(2);
                this.SetUseGrid(true);
                this.SetHasFooter(true);
                this.SetFileButtons(false);
                this.SetValueButton(false);

                if (kind == ItemKind.TwoColumnCompact) {
                    this.SetAutoScroll(true);
                }
            }
        }
    }
}
