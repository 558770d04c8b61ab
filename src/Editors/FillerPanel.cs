/*
 * Makes a freshly created layout its container, then places its own container in a labelled row
 * of the parent.
 */
#nullable enable
using Annotations;
using App.Bindings;
using Native;

namespace Editors {
    public class FillerPanel : LayoutPanelBase {
        protected override void CreateControl() {
            this.SetContainer(CreateLayout());

            var row = this.AddRow(null, LabelAlignment.Default);

            row.AddContainer(GetContainer());
        }
    }
}
