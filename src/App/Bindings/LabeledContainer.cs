/*
 * Wraps a control's own inner container in a labelled row of its parent, using either a plain
 * horizontal flow or a panel with the section background colour. EmptyContainer only exposes its
 * container publicly.
 */
#nullable enable
using Annotations;
using App.Controls2;
using Mapping;
using Native;

namespace App.Bindings {
    public class EmptyContainer : DialogBase {
        /// <summary>
        /// Returns the layout container, not a control.
        /// </summary>
        public LayoutContainer GetHostControl() => GetContainer();
        public void SetContainer(LayoutContainer g) => base.SetContainer(g);
    }

    public class LabeledContainer : DialogBase {
        /// <summary>
        /// Sets only the display text, which AddRow later uses as the row label; the two-string
        /// form also sets the caption.
        /// </summary>
        public LabeledContainer(string g) {
            this.DefaultText(g);
        }
        public LabeledContainer(string g, string h) {
            this.Caption(g);
            this.DefaultText(h);
        }

        protected override void CreateControl() {
            this.SetContainer(new FlowLayout(AppResources.Horizontal));

            // Passing null makes AddRow label the row with DefaultText(); an empty display text
            // gives a spacer instead of a label.
            var g = this.AddRow(null, LabelAlignment.Default);

            g.AddContainer(GetContainer());

            // The row's Host becomes this control's host control.
            this.SetHostControl(g.Host);
        }
    }

    public class TabbedContainer : DialogBase {
        public TabbedContainer(string g) {
            this.DefaultText(g);
        }
        public TabbedContainer(string g, string h) {
            this.Caption(g);
            this.DefaultText(h);
        }

        protected override void CreateControl() {
            this.SetContainer(new SectionPanel(AppResources.Horizontal, Palette.SectionBackground));

            var g = this.AddRow(null, LabelAlignment.Default);

            g.AddContainer(GetContainer());

            this.SetHostControl(g.Host);
        }
    }
}
