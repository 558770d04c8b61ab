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
        public LayoutContainer GetLayout() => GetContainer();
        public void SetContainer(LayoutContainer container) => base.SetContainer(container);
    }

    public class LabeledContainer : DialogBase {
        /// <summary>
        /// Sets only the display text, which AddRow later uses as the row label; the two-string
        /// form also sets the caption.
        /// </summary>
        public LabeledContainer(string text) {
            this.DefaultText(text);
        }
        public LabeledContainer(string key, string text) {
            this.Caption(key);
            this.DefaultText(text);
        }

        protected override void CreateControl() {
            this.SetContainer(new FlowLayout(LayoutDirection.Horizontal));

            // Passing null makes AddRow label the row with DefaultText(); an empty display text
            // gives a spacer instead of a label.
            var row = this.AddRow(null, LabelAlignment.Default);

            row.AddContainer(GetContainer());

            // The row's Host becomes this control's host control.
            this.SetHostControl(row.Host);
        }
    }

    public class SectionContainer : DialogBase {
        public SectionContainer(string text) {
            this.DefaultText(text);
        }
        public SectionContainer(string key, string text) {
            this.Caption(key);
            this.DefaultText(text);
        }

        protected override void CreateControl() {
            this.SetContainer(new SectionPanel(LayoutDirection.Horizontal, Palette.SectionBackground));

            var row = this.AddRow(null, LabelAlignment.Default);

            row.AddContainer(GetContainer());

            this.SetHostControl(row.Host);
        }
    }
}
