/*
 * Preset layouts of a styled tab page.
 */
namespace Editors {
    public enum ItemKind {
        Default,
        TwoColumn,
        TwoColumnCompact,
    }
}
