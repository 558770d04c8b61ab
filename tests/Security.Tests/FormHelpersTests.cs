/*
 * Checks the form-building helpers. FlowLayout's Create methods add buttons, toggles and labels
 * with their actions, tooltips and proportions. AddComboBoxes binds combo boxes to an object's
 * members. The LinkLabel builders turn markup or entries into plain text with link ranges. Each
 * layout is shown through a PageForm, and the created controls end up directly on that form.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Xunit;

namespace Security.Tests
{
    public class FormHelpersTests
    {
        public enum Difficulty { Easy, [System.ComponentModel.Description("Very hard")] Hard }

        public class Options
        {
            public string Character { get; set; } = "Leon";
            public Difficulty Level { get; set; }
        }

        [Fact]
        public void ButtonsTogglesAndLabelsGoIntoTheLayoutWithTheirActionsAndTooltips()
        {
            var flow = new FlowLayout(LayoutDirection.Vertical);
            int clicks = 0;
            bool? state = null;
            // The 1 becomes this item's proportion, checked below, and the last argument becomes
            // its tooltip.
            var button = flow.CreateButtonWithAction("Heal", () => clicks++, 1, "Restores health");
            // A pair of text and Action<bool> yields one ButtonCheckBox. Its click passes the new
            // checked state, so one click turns state from null to true.
            var toggle = Assert.IsType<ButtonCheckBox>(Assert.Single(flow.CreateButtons(new (string, Action<bool>)[] { ("God mode", on => state = on) })));
            var plain = flow.CreateButton("Plain", (s, e) => { });
            var label = flow.CreateCenteredLabel("Status");
            using var form = new PageForm(flow);
            form.Show();
            ((Button)button).PerformClick();
            ControlsTests.Raise(toggle, "OnClick", EventArgs.Empty);
            Assert.Equal((1, true), (clicks, state));
            Assert.Equal("Restores health", WinFormsExtensions.GetDefaultToolTip().GetToolTip(button));
            // A button created without a tooltip gets an empty string from the shared tooltip.
            Assert.Equal("", WinFormsExtensions.GetDefaultToolTip().GetToolTip(plain));
            Assert.Equal(ContentAlignment.MiddleCenter, label.TextAlign);
            // Items keep their creation order. Every Proportion is 0 except the button's, which
            // was given 1.
            Assert.Equal(new Control[] { button, toggle, plain, label }, flow.Items.Cast<ControlItem>().Select(i => i.Control));
            Assert.Equal(new[] { 1, 0, 0, 0 }, flow.Items.Cast<LayoutItem>().Select(i => i.Proportion));
            Assert.Same(form, label.Parent);
        }

        [Fact]
        public void ComboBoxesBoundToMembersWriteTheChoiceBack()
        {
            var options = new Options();
            var flow = new FlowLayout(LayoutDirection.Vertical);
            // Each tuple holds the label text, the choices and the member of options to write. A
            // Label goes in for each combo, hence two labels.
            WinFormsExtensions.AddComboBoxes(flow, options, new (string, object, string)[]
            {
                ("Character", new[] { "Leon", "Ada" }, nameof(Options.Character)),
                ("Level", EnumHelper.GetValueItems<Difficulty>(), nameof(Options.Level)),
            });
            using var form = new PageForm(flow);
            form.Show();
            var combos = form.Controls.OfType<ComboBox>().ToArray();
            Assert.Equal(2, form.Controls.OfType<Label>().Count());
            combos[0].SelectedIndex = 1;
            // The string combo gets the commit event after its index change, before
            // options.Character is checked.
            ControlsTests.Raise(combos[0], "OnSelectionChangeCommitted", EventArgs.Empty);
            Assert.Equal("Ada", options.Character);
            // Enum items show their Description attribute, so Hard reads as "Very hard".
            Assert.Equal("Very hard", combos[1].GetItemText(combos[1].Items[1]));
            combos[1].SelectedIndex = 1;
            Assert.Equal(Difficulty.Hard, options.Level);
        }

        [Fact]
        public void LinkLabelFromMarkupShowsTheTextAndLinksEachTarget()
        {
            // Each [text](target) becomes its text alone, linked at its offset in the result. "See
            // " puts docs at 4, " or " puts home at 12, and both are 4 long.
            using var label = LinkLabelBuilder.BuildFromText("See [docs](http://a.example) or [home](http://b.example).");
            Assert.Equal("See docs or home.", label.Text);
            Assert.Equal(new[] { (4, 4, "http://a.example"), (12, 4, "http://b.example") },
                label.Links.Cast<LinkLabel.Link>().Select(l => (l.Start, l.Length, (string)l.LinkData)));
        }

        [Fact]
        public void LinkLabelFromAnEntryLinksTheAnnotationOrTheShownTarget()
        {
            // With an annotation, only "here" is linked to the target. With true and no
            // annotation, the target itself is shown and linked.
            using var annotated = LinkLabelBuilder.BuildFromItems(new[] { new LinkEntry("Docs: ", "http://a.example", "here") });
            var link = Assert.Single(annotated.Links.Cast<LinkLabel.Link>());
            Assert.Equal(("here", "http://a.example"), (annotated.Text.Substring(link.Start, link.Length), (string)link.LinkData));
            using var shown = LinkLabelBuilder.BuildFromItems(new[] { new LinkEntry("Site ", "http://b.example") }, true);
            link = Assert.Single(shown.Links.Cast<LinkLabel.Link>());
            Assert.Equal("http://b.example", shown.Text.Substring(link.Start, link.Length));
        }
    }
}
