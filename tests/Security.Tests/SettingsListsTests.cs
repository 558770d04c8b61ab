/*
 * Tests the settings and list helpers, covering several areas. A WidgetPanel and bound page
 * entries show an object's members and write them back. Filterable binding lists are driven by
 * filter fields and PropertyFilter rules, and a ChoiceWidget builds a DataTable row filter. Search
 * boxes select a matched entry in several list controls, a gallery of zipped thumbnails is picked
 * through its selectors, and a child model is saved in its parent's file. Most tests build
 * controls on a shown Form, set control values directly, push them with WriteValue on the
 * control's first binding, and then assert on the model or list. Files go in the temp directory
 * under a GUID name and are deleted at the end.
 */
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
    /// <summary>
    /// Every setter goes through SetProperty from NotifyingObject, unlike Model below, whose
    /// properties are plain.
    /// </summary>
    public class Settings : NotifyingObject
    {
        bool enabled; int mode, count; string name;
        public bool Enabled { get => enabled; set => SetProperty(ref enabled, value); }
        public int Mode { get => mode; set => SetProperty(ref mode, value); }
        public int Count { get => count; set => SetProperty(ref count, value); }
        public string Name { get => name; set => SetProperty(ref name, value); }
    }

    /// <summary>
    /// Plain row for the list tests. Levels 4, 5 and 6 and kinds a, b, b are what the expected
    /// filter results are worked out from.
    /// </summary>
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
            // The GUID in the name keeps runs from sharing or overwriting each other's settings
            // file.
            string file = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N") + ".json");
            var settings = new Settings { Enabled = true, Mode = 1, Count = 5, Name = "abc" };
            // Disposing this at the end writes the object to the file, as the load right after the
            // Dispose shows.
            var bound = new BoundObject(settings, file);
            var page = new PagePanel(LayoutDirection.Vertical);
            using var form = new Form();
            form.Controls.Add(page);
            // Here the form is shown before the fields join the panel; the second test checks the
            // opposite order.
            form.Show();
            var check = new CheckBoxField("Enabled", "Enabled", false);
            var combo = new ComboBoxField("Mode", "Mode", new[] { "a", "b", "c" });
            var number = new NumericField("Count", "Count");
            var text = new TextBoxField("Name", "Name");
            // The collection initializer passes check and combo to WidgetPanel.Add, in that order.
            var panel = new WidgetPanel(bound, page.GetPage(), false, new Size(60, 20)) { check, combo };
            var row = new LayoutPanel();
            panel.Add(row);
            // The fields join the row after the row has joined the panel, so the row must lay them
            // out when they arrive.
            row.AddRange(number, text);

            // Each control starts from the object: Mode 1 selects "b", and Count 5 shows as 5m
            // because NumericUpDown.Value is a decimal.
            Assert.True(check.CheckBox.Checked);
            Assert.Equal(1, combo.ComboBox.SelectedIndex);
            Assert.Equal(5m, number.NumericUpDown.Value);
            Assert.Equal("abc", text.TextBox.Text);
            // The nested row puts its fields side by side in one row of the panel's layout.
            Assert.Same(number.Container, text.Container);
            // The combo sits in its own layout slot, apart from the row's shared container.
            Assert.NotSame(combo.Container, number.Container);

            // Setting a control's value does not reach the object by itself here; the loop below
            // pushes each value through the control's first binding.
            check.CheckBox.Checked = false;
            combo.ComboBox.SelectedIndex = 2;
            number.NumericUpDown.Value = 7;
            text.TextBox.Text = "xyz";
            foreach (var c in new Control[] { check.CheckBox, combo.ComboBox, number.NumericUpDown, text.TextBox })
                c.DataBindings[0].WriteValue();
            Assert.Equal((false, 2, 7, "xyz"), (settings.Enabled, settings.Mode, settings.Count, settings.Name));

            bound.Dispose();
            // The saved values prove that Dispose wrote the edits to the file.
            var saved = (Settings)JsonHelper.LoadJson(file, typeof(Settings));
            Assert.Equal((false, 2, 7, "xyz"), (saved.Enabled, saved.Mode, saved.Count, saved.Name));
            // An edit of the object that Load brings in marks it dirty too.
            bound.Load();
            ((Settings)bound.GetBoundObject()).Count = 9;
            // The edit above went to the object loaded from the file, not to the original
            // settings, yet it still sets the dirty flag.
            Assert.True(bound.GetIsDirty());
            File.Delete(file);
        }

        [Fact]
        public void D1_a_panel_built_before_its_form_is_shown_shows_its_choice()
        {
            var page = new PagePanel(LayoutDirection.Vertical);
            var combo = new ComboBoxField("Mode", "Mode", new[] { "a", "b", "c" });
            // The panel is built while the page has no form and the binding has no file (null).
            // The index must still show once the form appears, so Mode 2 selects "c".
            new WidgetPanel(new BoundObject(new Settings { Mode = 2 }, null), page.GetPage(), false, new Size(60, 20)) { combo };
            using var form = new Form();
            form.Controls.Add(page);
            form.Show();
            Assert.Equal(2, combo.ComboBox.SelectedIndex);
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
            // Hex 31 is 0x1F, which the hex entry shows as "1F" below.
            var model = new Model { Name = "a", Hex = 31, Count = 3, On = true, Pick = 1 };
            var changed = new System.Collections.Generic.List<string>();
            // Records every property name that the model reports as changed, in order.
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            using var form = new Form();
            var tabs = new TabControl { Dock = DockStyle.Fill };
            form.Controls.Add(tabs);
            var host = new TabControlHost(tabs, null);
            form.Show();
            TextBoxBinding text; FormattedTextBoxBinding hex; NumericBinding number; CheckBoxBinding check; SimpleComboBinding combo;
            // The binding constructors take only a member name. The page they join and the model
            // they read come from the host and page scopes that are open around them.
            using (host.Scope)
            {
                // The page takes its model from this factory, so each entry binds to the same
                // model instance.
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
            // The assertions below run only after the host has applied its pages.
            host.TryApply();
            // Bound entries are locked once bound; a locked number box takes no spin or arrow key.
            Assert.False(number.NumericBox.Enabled);
            // Mono pushes the index when the combo joins its row, before the combo has read its
            // list; the binding reads it again now that the list is there.
            combo.ComboBox.DataBindings[0].ReadValue();

            // The hex entry shows the value as the hex that it reads typed text back as.
            Assert.Equal(("a", "1F", 3m, true, 1), (text.TextBox.Text, hex.TextBox.Text, number.NumericBox.Value, check.CheckBox.Checked, combo.ComboBox.SelectedIndex));
            // "FF" typed into the hex entry is read back as 255, and decimal 4 in the number box
            // becomes int 4.
            text.TextBox.Text = "b";
            hex.TextBox.Text = "FF";
            number.NumericBox.Value = 4;
            check.CheckBox.Checked = false;
            combo.ComboBox.SelectedIndex = 2;
            foreach (var c in new Control[] { text.TextBox, hex.TextBox, number.NumericBox, check.CheckBox, combo.ComboBox })
                c.DataBindings[0].WriteValue();
            Assert.Equal(("b", 255, 4, false, 2), (model.Name, model.Hex, model.Count, model.On, model.Pick));
            // Clearing first means only the notices from text.TryApply are counted. Exactly one,
            // for "Name", is expected.
            changed.Clear();
            text.TryApply();
            Assert.Equal(new[] { "Name" }, changed);
        }
    }

    /// <summary>D3: a filterable, sortable list under its filter fields, and a DataTable row filter.</summary>
    public class FilteredListTests
    {
        /// <summary>
        /// A new array per call, so one test's filtering or sorting never changes another test's
        /// rows.
        /// </summary>
        static Row[] Rows() => new[]
        {
            new Row { Name = "herb", Level = 4, Kind = "a" },
            new Row { Name = "ammo", Level = 5, Kind = "b" },
            new Row { Name = "herb2", Level = 6, Kind = "b" },
        };

        /// <summary>
        /// Projects rows to names in their current order, so order is part of every comparison.
        /// </summary>
        static string[] Names(System.Collections.Generic.IEnumerable<Row> rows) => rows.Select(r => r.Name).ToArray();

        [Fact]
        public void D3_text_and_drop_down_fields_filter_the_list_which_sorts_and_clears()
        {
            // The list wraps the three rows; its Filters and sort change only what it exposes.
            var list = new FilterableBindingList<Row>(Rows());
            var text = new TextField(typeof(Row), "Name");
            // Entry 0, "(any)", is the one the next test shows lets every row through.
            var kind = new ChoiceField(typeof(Row), "Kind", new[] { "(any)", "a", "b" });
            var fields = new IFilterField[] { text, kind };
            var page = new PagePanel(LayoutDirection.Vertical);
            // The grid reads the filtered list, so its row count follows the filter.
            var grid = new DataGridView { DataSource = list };
            page.GetPage().AddControl(grid, 1);
            using var form = new Form();
            form.Controls.Add(page);
            form.Show();
            // Each Enter press refreshes every field's filter and assigns the combined set to
            // list.Filters, replacing any earlier set.
            fields.RenderWithEnterKey(page.GetPage(), (s, e) => { fields.UpdateFilters(); list.Filters = fields.GetFilters(); });

            text.GetTextBox().Text = "herb";
            // "herb" keeps herb and herb2 and drops ammo.
            Press(text.GetTextBox(), Keys.Return);
            Assert.Equal(new[] { "herb", "herb2" }, Names(list));
            // Index 2 picks "b". Combined with the text filter, only herb2 is left, since herb is
            // kind "a" and ammo fails the text.
            kind.GetComboBox().SelectedIndex = 2;
            Press(text.GetTextBox(), Keys.Return);
            Assert.Equal(new[] { "herb2" }, Names(list));
            // With AllowUserToAddRows the grid shows one extra new-row line, which is subtracted
            // before counting.
            Assert.Equal(1, grid.RowCount - (grid.AllowUserToAddRows ? 1 : 0));

            // Clearing the text leaves only the kind "b" filter, so ammo and herb2 pass.
            text.GetTextBox().Text = "";
            Press(text.GetTextBox(), Keys.Return);
            ((System.ComponentModel.IBindingList)list).ApplySort(System.ComponentModel.TypeDescriptor.GetProperties(typeof(Row))["Level"], System.ComponentModel.ListSortDirection.Descending);
            Assert.Equal(new[] { "herb2", "ammo" }, Names(list));
            // After the filters are cleared the sort stays in place, so herb (4) comes back last.
            list.ClearFilters();
            Assert.Equal(new[] { "herb2", "ammo", "herb" }, Names(list));
        }

        /// <summary>
        /// OnKeyDown is protected, so it is reached by reflection to deliver a key press without
        /// real keyboard input.
        /// </summary>
        static void Press(Control c, Keys key)
            => typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(c, new object[] { new KeyEventArgs(key) });

        [Fact]
        public void The_ignore_entry_of_a_drop_down_filter_lets_every_row_through()
        {
            var list = new FilterableBindingList<Row>(Rows());
            var kind = new ChoiceField(typeof(Row), "Kind", new[] { "(any)", "a", "b" });
            var page = new PagePanel(LayoutDirection.Vertical);
            using var form = new Form();
            form.Controls.Add(page);
            form.Show();
            kind.Render(page.GetPage());
            var fields = new IFilterField[] { kind };
            // Index 1 picks "a", which only herb has.
            kind.GetComboBox().SelectedIndex = 1;
            fields.UpdateFilters();
            list.Filters = fields.GetFilters();
            Assert.Equal(new[] { "herb" }, Names(list));
            // Index 0, "(any)", drops the field's filter, so all three rows come back and the list
            // no longer counts as filtered.
            kind.GetComboBox().SelectedIndex = 0;
            fields.UpdateFilters();
            list.Filters = fields.GetFilters();
            Assert.Equal(3, list.Count);
            Assert.False(list.IsFiltered());
        }

        [Theory]
        [InlineData(FilterOperator.Initial, new[] { "ammo" })]
        [InlineData(FilterOperator.Ready, new[] { "herb", "ammo" })]
        [InlineData(FilterOperator.Paused, new[] { "ammo", "herb2" })]
        [InlineData(FilterOperator.Loading, new[] { "herb" })]
        [InlineData(FilterOperator.Running, new[] { "herb2" })]
        public void Each_FilterOperator_comparison_lets_through_the_rows_it_names(FilterOperator stage, string[] expected)
        {
            var list = new FilterableBindingList<Row>(Rows());
            list.Filters = new FilterRule[] { new PropertyFilter(typeof(Row), "Level", stage, 5) };
            Assert.Equal(expected, Names(list));
        }

        [Fact]
        public void Substring_and_pattern_stages_match_text_and_reject_what_they_cannot_test()
        {
            var list = new FilterableBindingList<Row>(Rows());
            // "mm" occurs only in "ammo".
            list.Filters = new FilterRule[] { new PropertyFilter(typeof(Row), "Name", FilterOperator.Stopped, "mm") };
            Assert.Equal(new[] { "ammo" }, Names(list));
            // The pattern needs a leading h and a trailing digit, which only herb2 has.
            list.Filters = new FilterRule[] { new PropertyFilter(typeof(Row), "Name", FilterOperator.Closed, "^h.*\\d$") };
            Assert.Equal(new[] { "herb2" }, Names(list));
            // An inverted rule keeps the rows the test rejects.
            list.Filters = new FilterRule[] { new PropertyFilter(typeof(Row), "Name", FilterOperator.Stopped, "herb", null, true) };
            Assert.Equal(new[] { "ammo" }, Names(list));
            // The constructor rejects these bad inputs: an int value for a text test, an unknown
            // member, and the Controls member of Form.
            Assert.Throws<ArgumentException>(() => new PropertyFilter(typeof(Row), "Name", FilterOperator.Stopped, 5));
            Assert.Throws<MissingMemberException>(() => new PropertyFilter(typeof(Row), "Missing", FilterOperator.Initial, 5));
            Assert.Throws<InvalidOperationException>(() => new PropertyFilter(typeof(Form), "Controls", FilterOperator.Initial, null));
        }

        [Fact]
        public void D3_a_column_drop_down_builds_the_tables_row_filter()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Level", typeof(int));
            table.Rows.Add("herb", 4);
            table.Rows.Add("ammo", 5);
            // Entry 0 of each drop-down is "(any)"; the later entries are the values the row
            // filter is built from.
            var byName = new ChoiceWidget(table, "Name", new[] { "(any)", "herb", "ammo" });
            var byLevel = new ChoiceWidget(table, "Level", new[] { "(any)", "4", "5" });
            var page = new PagePanel(LayoutDirection.Vertical);
            using var form = new Form();
            form.Controls.Add(page);
            form.Show();
            byName.Render(page.GetPage());
            byLevel.Render(page.GetPage());
            // Before any pick, BuildValue gives null, meaning no row filter.
            Assert.Null(byName.BuildValue());
            byName.GetComboBox().SelectedIndex = 2;
            // Index 2 picks "ammo", so the view keeps only that row.
            table.DefaultView.RowFilter = byName.BuildValue();
            Assert.Equal("ammo", table.DefaultView[0]["Name"]);
            Assert.Equal(1, table.DefaultView.Count);
            byLevel.GetComboBox().SelectedIndex = 1;
            // Each RowFilter assignment replaces the previous one, so only the Level filter
            // applies. Index 1 picks 4, which leaves herb alone.
            table.DefaultView.RowFilter = byLevel.BuildValue();
            Assert.Equal("herb", table.DefaultView[0]["Name"]);
            Assert.Equal(1, table.DefaultView.Count);
        }
    }

    /// <summary>D4: a search box that selects the match in a list box, list view, grid, tree or callback.</summary>
    public class SearchBoxTests
    {
        /// <summary>
        /// "herb" occurs in entries 0 and 3, so a search for it has two matches and the pick index
        /// chooses between them.
        /// </summary>
        static readonly string[] Choices = { "herb", "ammo", "key", "red herb" };

        /// <summary>
        /// Each editor is wrapped in its own PagePanel docked at the top; the caller owns and
        /// disposes the returned form.
        /// </summary>
        static Form Show(params LayoutContainer[] editors)
        {
            var form = new Form();
            foreach (var e in editors)
                form.Controls.Add(new PagePanel(e) { Dock = DockStyle.Top });
            form.Show();
            return form;
        }

        /// <summary>
        /// Types the text, clicks the button whose text matches the resource string, then picks a
        /// match by index. A negative pick leaves the selection alone.
        /// </summary>
        static void Search(ChoiceEditor editor, string text, int pick = 0)
        {
            editor.ComboBox.Text = text;
            // Single throws unless exactly one button beside the combo has that text.
            editor.ComboBox.Parent.Controls.OfType<Button>().Single(b => b.Text == Resources.StringTable.GetString30()).PerformClick();
            if (pick >= 0)
                editor.ComboBox.SelectedIndex = pick;
        }

        [Fact]
        public void D4_a_search_selects_the_matching_entry_in_each_kind_of_list()
        {
            var listBox = new ListBoxEditor(Choices);
            var listView = new ListView { View = View.List };
            listView.Items.AddRange(Choices.Select(c => new ListViewItem(c)).ToArray());
            var grid = new DataGridView { AllowUserToAddRows = false };
            grid.Columns.Add("c", "c");
            foreach (var c in Choices) grid.Rows.Add(c);
            var tree = new TreeView();
            var nodes = Choices.Select(c => new TreeNode(c)).ToArray();
            tree.Nodes.AddRange(nodes);
            int called = -1;
            var onList = new ListViewChoiceEditor(Choices, listView);
            var onGrid = new GridViewChoiceEditor(Choices, grid);
            var onTree = new TreeViewChoiceEditor(Choices, tree) { Nodes = nodes };
            // The callback just records the choice index it is given, or -1 if it never runs.
            var onCall = new CallbackChoiceEditor(Choices, i => called = i);
            using var form = Show(listBox, onList, onGrid, onTree, onCall);
            // The target controls join the form after it is shown; the editors only need them when
            // a search selects something.
            form.Controls.AddRange(new Control[] { listView, grid, tree });

            // Pick 1 is the second match for "herb", which is "red herb", so the list box selects
            // index 3.
            Search(listBox.ChoiceEditor, "herb", 1);
            Assert.Equal(3, listBox.ListBox.SelectedIndex);
            // "mm" matches only ammo, index 1; later, "ey" matches key (2) and "red" matches node
            // 3.
            Search(onList, "mm");
            Assert.Equal(new[] { 1 }, listView.SelectedIndices.Cast<int>());
            Search(onGrid, "ey");
            Assert.Equal(new[] { 2 }, grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index));
            Search(onTree, "red");
            Assert.Same(nodes[3], tree.SelectedNode);
            Search(onCall, "herb", 1);
            Assert.Equal(3, called);
        }

        [Fact]
        public void A_search_with_no_match_offers_nothing_and_maps_to_no_entry()
        {
            var listBox = new ListBoxEditor(Choices);
            using var form = Show(listBox);
            var editor = listBox.ChoiceEditor;
            Search(editor, "herb", 1);
            // Pick 1 of the "herb" matches maps back to choice index 3.
            Assert.Equal(3, editor.SelectedChoiceIndex);
            // Pick -1 keeps the combo untouched after a search that matches nothing.
            Search(editor, "zzz", -1);
            Assert.Empty(editor.MatchedIndices);
            Assert.Equal(0, editor.ComboBox.Items.Count);
            // With no matches the combo is emptied and the choice index falls back to -1.
            Assert.Equal(-1, editor.SelectedChoiceIndex);
        }
    }

    /// <summary>D5: an item gallery with zipped thumbnails picked through each selector.</summary>
    public class GalleryTests
    {
        /// <summary>
        /// Builds a gallery whose raw data is an in-memory zip of five 4×4 PNG images named 1.png
        /// to 5.png.
        /// </summary>
        static ItemGallery Gallery()
        {
            var zip = new MemoryStream();
            // leaveOpen keeps the MemoryStream usable. Disposing the archive first completes the
            // zip before ToArray copies it.
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                for (int i = 1; i <= 5; i++)
                    using (var entry = archive.CreateEntry(i + ".png").Open())
                    using (var image = new Bitmap(4, 4))
                        image.Save(entry, System.Drawing.Imaging.ImageFormat.Png);
            var gallery = new ItemGallery();
            // Item ids 1 to 5 match the entry names. The flat order is knife, gun, herb, ammo,
            // key, with the group "Items" starting at flat index 2.
            gallery.SetGroups(new[]
            {
                ("Weapons", new[] { (1, "knife"), (2, "gun") }),
                ("Items", new[] { (3, "herb"), (4, "ammo"), (5, "key") }),
            });
            gallery.SetRawData(zip.ToArray());
            return gallery;
        }

        [Fact]
        public void D5_a_gallery_is_picked_through_each_selector_with_wrapping_steps()
        {
            var gallery = Gallery();
            // Thumbnails are keyed by entry name without the ".png" extension.
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, gallery.Thumbnails.Images.Keys.Cast<string>());
            var combo = new ComboSelector();
            var listBox = new ListBoxSelector();
            var picker = new ListViewPicker();
            var tree = new TreeViewPicker();
            using var form = new Form();
            foreach (GallerySelector s in new GallerySelector[] { combo, listBox, picker, tree })
            {
                s.GetPanel().Dock = DockStyle.Top;
                form.Controls.Add(s.GetPanel());
            }
            form.Show();
            // The combo, list box and list view pickers share the ListViewSelector calls; the tree
            // is checked separately below.
            foreach (ListViewSelector s in new ListViewSelector[] { combo, listBox, picker })
            {
                s.AttachGallery(gallery);
                // Choosing a group selects its first item; selecting an item shows its group.
                s.SetControlIndex(1);
                Assert.Equal("herb", ((GallerySelector)s).GetSelectedItem().GetName());
                // Flat index 1 is gun, which belongs to group 0.
                s.SetSelectedIndex(1);
                Assert.Equal(0, s.GetControlIndex());
                Steps(s);
            }
            // A gallery with no groups attached to a fresh picker only has to go through without
            // an exception.
            var empty = new ItemGallery();
            empty.SetGroups(new (string, (int, string)[])[0]);
            new ListViewPicker().AttachGallery(empty);
            tree.AttachGallery(gallery);
            // The second top-level node gives herb, the first item of the second group, so the
            // top-level nodes are the groups.
            tree.GetTreeView().SelectedNode = tree.GetTreeView().Nodes[1];
            Assert.Equal("herb", tree.GetSelectedItem().GetName());
            Steps(tree);
        }

        /// <summary>
        /// Index 4 is key, the last item. SelectNext wraps to knife at index 0, and SelectPrevious
        /// wraps back to key.
        /// </summary>
        static void Steps(GallerySelector s)
        {
            s.SetSelectedIndex(4);
            s.SelectNext();
            Assert.Equal("knife", s.GetSelectedItem().GetName());
            s.SelectPrevious();
            Assert.Equal("key", s.GetSelectedItem().GetName());
        }
    }

    /// <summary>A14: a child model under one key of a model and its file.</summary>
    public class ChildModelTests
    {
        [Fact]
        public void A14_a_child_models_values_are_saved_in_the_parents_file_and_read_back()
        {
            string file = Path.Combine(Path.GetTempPath(), "model-" + Guid.NewGuid().ToString("N") + ".json");
            var parent = new DataModel(null, file);
            // The child writes under the "window" key of its parent's data, so the parent becomes
            // dirty.
            new ChildDataModel(parent, "window").SetValue("left", "10");
            Assert.True(parent.GetIsDirty());
            parent.Save();
            // A fresh parent loaded from the same file, with a child under the same key, must see
            // the saved value.
            var child = new ChildDataModel(new DataModel(null, file), "window");
            // The null-conditional keeps a missing value from throwing before the assertion
            // reports it.
            Assert.Equal("10", child.GetValue("left")?.ToString());
            File.Delete(file);
        }
    }
}
