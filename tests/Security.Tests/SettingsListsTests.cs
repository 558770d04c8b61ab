using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Annotations;
using App.Bindings;
using App.Controls2;
using Editors;
using Mapping;
using Utilities;
using Xunit;

namespace Security.Tests
{
    public class Settings : NotifyingObject
    {
        bool enabled; int mode, count; string name;
        public bool Enabled { get => enabled; set => SetProperty(ref enabled, value); }
        public int Mode { get => mode; set => SetProperty(ref mode, value); }
        public int Count { get => count; set => SetProperty(ref count, value); }
        public string Name { get => name; set => SetProperty(ref name, value); }
    }

    public class Row
    {
        public string Name { get; set; }
        public int Level { get; set; }
        public string Kind { get; set; }
    }

    /// <summary>D1: a settings form from a WidgetPanel over a settings object and its file.</summary>
    public class SettingsFormTests
    {
        [Fact]
        public void D1_widget_panel_shows_and_writes_a_settings_object_and_its_file()
        {
            string file = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N") + ".json");
            var settings = new Settings { Enabled = true, Mode = 1, Count = 5, Name = "abc" };
            var bound = new BoundObject(settings, file);
            var page = new PagePanel(AppResources.Vertical);
            using var form = new Form();
            form.Controls.Add(page);
            form.Show();
            var check = new CheckBoxField("Enabled", "Enabled", false);
            var combo = new ComboBoxField("Mode", "Mode", new[] { "a", "b", "c" });
            var number = new NumericField("Count", "Count");
            var text = new TextBoxField("Name", "Name");
            var panel = new WidgetPanel(bound, page.GetPage(), false, new Size(60, 20)) { check, combo };
            var row = new LayoutPanel();
            panel.Add(row);
            row.AddRange(number, text);

            Assert.True(check.CheckBox.Checked);
            Assert.Equal(1, combo.ComboBox.SelectedIndex);
            Assert.Equal(5m, number.NumericUpDown.Value);
            Assert.Equal("abc", text.TextBox.Text);
            // The nested row puts its fields side by side in one row of the panel's layout.
            Assert.Same(number.Container, text.Container);
            Assert.NotSame(combo.Container, number.Container);

            check.CheckBox.Checked = false;
            combo.ComboBox.SelectedIndex = 2;
            number.NumericUpDown.Value = 7;
            text.TextBox.Text = "xyz";
            foreach (var c in new Control[] { check.CheckBox, combo.ComboBox, number.NumericUpDown, text.TextBox })
                c.DataBindings[0].WriteValue();
            Assert.Equal((false, 2, 7, "xyz"), (settings.Enabled, settings.Mode, settings.Count, settings.Name));

            bound.Dispose();
            var saved = (Settings)JsonHelper.LoadJson(file, typeof(Settings));
            Assert.Equal((false, 2, 7, "xyz"), (saved.Enabled, saved.Mode, saved.Count, saved.Name));
            File.Delete(file);
        }
    }

    public class Model : NotifyingObject
    {
        public string Name { get; set; }
        public int Hex { get; set; }
        public int Count { get; set; }
        public bool On { get; set; }
        public int Pick { get; set; }
    }

    /// <summary>D2: entries of a page bound to a model's members by data binding.</summary>
    public class ModelBindingTests
    {
        [Fact]
        public void D2_bound_entries_show_and_write_a_models_members_and_raise_its_change_notice()
        {
            var model = new Model { Name = "a", Hex = 31, Count = 3, On = true, Pick = 1 };
            var changed = new System.Collections.Generic.List<string>();
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            using var form = new Form();
            var tabs = new TabControl { Dock = DockStyle.Fill };
            form.Controls.Add(tabs);
            var host = new TabControlHost(tabs, null);
            form.Show();
            TextBoxBinding text; FormattedTextBoxBinding hex; NumericBinding number; CheckBoxBinding check; SimpleComboBinding combo;
            using (host.Scope)
            {
                var page = new TabPageDialog("m", "Model").WithTypedFactory(() => model);
                using (page.Scope)
                {
                    text = new TextBoxBinding("Name");
                    hex = new FormattedTextBoxBinding("Hex");
                    number = new NumericBinding("Count");
                    check = new CheckBoxBinding("On");
                    combo = new SimpleComboBinding("Pick", null, new[] { "x", "y", "z" });
                }
            }
            host.TryApply();
            // Mono pushes the index when the combo joins its row, before the combo has read its
            // list; the binding reads it again now that the list is there.
            combo.ComboBox.DataBindings[0].ReadValue();

            Assert.Equal(("a", "31", 3m, true, 1), (text.TextBox.Text, hex.TextBox.Text, number.NumericBox.Value, check.CheckBox.Checked, combo.ComboBox.SelectedIndex));
            text.TextBox.Text = "b";
            hex.TextBox.Text = "FF";
            number.NumericBox.Value = 4;
            check.CheckBox.Checked = false;
            combo.ComboBox.SelectedIndex = 2;
            foreach (var c in new Control[] { text.TextBox, hex.TextBox, number.NumericBox, check.CheckBox, combo.ComboBox })
                c.DataBindings[0].WriteValue();
            Assert.Equal(("b", 255, 4, false, 2), (model.Name, model.Hex, model.Count, model.On, model.Pick));
            changed.Clear();
            text.TryApply();
            Assert.Equal(new[] { "Name" }, changed);
        }
    }
}
