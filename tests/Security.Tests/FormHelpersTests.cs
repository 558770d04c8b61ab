using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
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
        public void ButtonsTogglesAndLabelsGoIntoTheLayoutWithTheirActions()
        {
            var flow = new FlowLayout(AppResources.Vertical);
            int clicks = 0;
            bool? state = null;
            var button = flow.CreateButtonWithAction("Heal", () => clicks++, 1, "Restores health");
            var toggles = flow.CreateButtons(new (string, Action<bool>)[] { ("God mode", on => state = on) });
            var label = flow.CreateCenteredLabel("Status");
            using var form = new PageForm(flow);
            form.Show();
            ((Button)button).PerformClick();
            Assert.Equal(1, clicks);
            Assert.Equal(WinFormsExtensions.ButtonMargin, button.Margin);
            Assert.Equal("Restores health", WinFormsExtensions.GetDefaultToolTip().GetToolTip(button));
            var toggle = Assert.IsType<ButtonCheckBox>(Assert.Single(toggles));
            toggle.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(toggle, new object[] { EventArgs.Empty });
            Assert.True(state);
            Assert.Equal(ContentAlignment.MiddleCenter, label.TextAlign);
            Assert.Equal(new Control[] { button, toggle, label }, flow.Items.Cast<ControlItem>().Select(i => i.Control));
            Assert.Equal(new[] { 1, 0, 0 }, flow.Items.Cast<LayoutItem>().Select(i => i.Proportion));
            Assert.Same(form, label.Parent);
        }

        [Fact]
        public void EmptyTooltipIsNotRegisteredAndTextBoxTooltipIs()
        {
            var flow = new FlowLayout();
            var button = flow.CreateButton("Plain", (s, e) => { });
            Assert.Equal("", WinFormsExtensions.GetDefaultToolTip().GetToolTip(button));
            using var box = new TextBox().SetTooltipText("Amount");
            Assert.Equal("Amount", WinFormsExtensions.GetDefaultToolTip().GetToolTip(box));
        }

        [Fact]
        public void ComboBoxesBoundToMembersWriteTheChoiceBack()
        {
            var options = new Options();
            var flow = new FlowLayout(AppResources.Vertical);
            WinFormsExtensions.AddComboBoxes(flow, options, new (string, object, string)[]
            {
                ("Character", new[] { "Leon", "Ada" }, nameof(Options.Character)),
                ("Level", EnumHelper.GetValueItems<Difficulty>(), nameof(Options.Level)),
            });
            using var form = new PageForm(flow);
            form.Show();
            var combos = form.Controls.OfType<ComboBox>().ToArray();
            Assert.Equal(2, combos.Length);
            Assert.Equal(2, form.Controls.OfType<Label>().Count());
            combos[0].SelectedIndex = 1;
            combos[0].GetType().GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(combos[0], new object[] { EventArgs.Empty });
            Assert.Equal("Ada", options.Character);
            Assert.Equal("Very hard", combos[1].GetItemText(combos[1].Items[1]));
            combos[1].SelectedIndex = 1;
            Assert.Equal(Difficulty.Hard, options.Level);
        }

        [Fact]
        public void SetMinimumSizesTakesTheFirstControlsSizeByDefault()
        {
            using Control a = new Button { Size = new Size(80, 30) }, b = new Button { Size = new Size(20, 10) };
            WinFormsExtensions.SetMinimumSizes(new[] { a, b });
            Assert.Equal(new Size(80, 30), b.MinimumSize);
        }

        [Fact]
        public void LinkLabelFromMarkupKeepsTheShownTextAndLinksEachTarget()
        {
            using var label = LinkLabelBuilder.BuildFromText("See [docs](http://a.example) or [home](http://b.example).");
            Assert.Equal("See docs or home.", label.Text);
            var links = label.Links.Cast<LinkLabel.Link>().ToArray();
            Assert.Equal(2, links.Length);
            Assert.Equal((4, 4, "http://a.example"), (links[0].Start, links[0].Length, (string)links[0].LinkData));
            Assert.Equal((12, 4, "http://b.example"), (links[1].Start, links[1].Length, (string)links[1].LinkData));
        }

        [Fact]
        public void LinkLabelFromEntryLinksTheAnnotationOrTheShownTarget()
        {
            using var annotated = LinkLabelBuilder.BuildFromItems(new[] { new LinkEntry("Docs: ", "http://a.example", "here") });
            var link = Assert.Single(annotated.Links.Cast<LinkLabel.Link>());
            Assert.Equal("here", annotated.Text.Substring(link.Start, link.Length));
            Assert.Equal("http://a.example", link.LinkData);
            using var shown = LinkLabelBuilder.BuildFromItems(new[] { new LinkEntry("Site ", "http://b.example", null) }, true);
            link = Assert.Single(shown.Links.Cast<LinkLabel.Link>());
            Assert.Equal("http://b.example", shown.Text.Substring(link.Start, link.Length));
        }
    }
}
