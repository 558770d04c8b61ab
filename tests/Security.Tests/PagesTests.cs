/*
 * Tests for trainer pages that read and write the memory of a separate process started for each
 * test instance. The constructor maps a 0x40-byte block at S into that process, attaches a
 * ProcessAttacher by window class and title, and puts a TabControlHost on a shown form. Most tests
 * open host.Scope, then a page's Scope, and create bindings inside it so they join that page. They
 * bind the entries to offsets from S and then check the controls, or check memory through Peek
 * after host.TryCancel and TryApply. TryCancel writes control values into memory, and TryApply
 * reads memory back into the controls. The two smaller classes check a choice search that matches
 * nothing and a check-box write that throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Annotations;
using App.Bindings;
using App.Codegen;
using App.Controls;
using App.Controls2;
using Editors;
using Lib.PInvoke;
using Mapping;
using Native;
using Xunit;
using CheckBoxField = App.Codegen.CheckBoxField;

namespace Security.Tests
{
    /// <summary>
    /// Trainer pages built the way a trainer builds them: a TabControlHost over a TabControl, a
    /// TabPageDialog in its scope, entries made in that scope and bound to a stand-in game.
    /// </summary>
    public class PagesTests : IDisposable
    {
        /// <summary>
        /// Base address of the mapped block; every binding offset and every Peek is counted from
        /// it.
        /// </summary>
        const long S = 0x10000;
        /// <summary>
        /// Each test instance gets GUID-suffixed names, so windows started by different tests never
        /// share both class and title.
        /// </summary>
        readonly string title = "Game " + Guid.NewGuid(), cls = "Wnd " + Guid.NewGuid();
        readonly StandInProcess game;
        readonly ProcessAttacher attacher = new ProcessAttacher();
        readonly Form form = new Form();
        readonly TabControlHost host;

        public PagesTests()
        {
            // Block layout: int 100 at 0, byte 1 at 4, int 2 at 8, int 5 (bits 0 and 2) at 12,
            // 0xFF at 20, 9 at 24 and 5 at 28; offset 16 and everything from 32 on stay zero.
            var bytes = new byte[0x40];
            BitConverter.GetBytes(100).CopyTo(bytes, 0);
            bytes[4] = 1;
            BitConverter.GetBytes(2).CopyTo(bytes, 8);
            BitConverter.GetBytes(5).CopyTo(bytes, 12);
            bytes[20] = 0xFF;
            bytes[24] = 9;
            bytes[28] = 5;
            // The block is mapped before attaching, so the pages built later read these values.
            game = StandInProcess.Start(cls, title, false, 0x400000).Map(S, bytes);
            // Asserting here makes a failed attach stop the test in the constructor, before any
            // binding reads.
            Assert.True(attacher.Attach(cls, title));
            var tabs = new TabControl { Dock = DockStyle.Fill };
            form.Controls.Add(tabs);
            // Pages created inside host.Scope become tab pages of this TabControl, as the check on
            // TabPages[0] shows.
            host = new TabControlHost(tabs, attacher);
            form.Show();
        }

        /// <summary>
        /// xUnit calls this after every test because each test gets its own instance; the form
        /// closes first, then the process ends and the attacher is reset.
        /// </summary>
        public void Dispose()
        {
            form.Dispose();
            game.Exit();
            attacher.Reset();
        }

        /// <summary>
        /// Reads memory straight through the attacher, so assertions see what was written rather
        /// than what a control shows.
        /// </summary>
        int Peek(int offset) => attacher.ReadAs<int>((IntPtr)(S + offset));

        [Fact]
        public void Position_editor_refresh_shows_the_targets_position_without_writing_its_own()
        {
            FlaggedVectorEditor editor;
            using (host.Scope)
            {
                var page = new TabPageDialog("pos", "Position");
                using (page.Scope)
                {
                    editor = new FlaggedVectorEditor("Position");
                    editor.BindPointer((IntPtr)S, 32);
                }
            }
            // TryApply loads the editor from memory, which is still the zero vector at S+32,
            // before the controller changes anything.
            host.TryApply();
            var at = (IntPtr)(S + 32);
            var tools = new PositionController(new Native.Vector3Accessor(() => attacher.ReadMarshalled<System.Numerics.Vector3>(at), v => attacher.WriteMarshalled(at, v)), editor);
            // Goes through the accessor's setter, which writes (1,2,3) to S+32.
            tools.SetPosition(new System.Numerics.Vector3(1, 2, 3));
            tools.RefreshEditor();
            // Memory still holds (1,2,3) after RefreshEditor, so refreshing did not push the
            // editor's older zero vector back into the game.
            Assert.Equal(new System.Numerics.Vector3(1, 2, 3), tools.GetPosition());
            Assert.Equal(new System.Numerics.Vector3(1, 2, 3), editor.ReadValue());
        }

        [Fact]
        public void C1_C2_page_shows_memory_writes_on_cancel_and_reads_back_on_apply()
        {
            TabPageDialog page;
            TextBinding<int> text;
            CheckBoxField check;
            ChoiceField<int> choice;
            FlagsCheckBoxGroup<int> flags;
            HexTextBinding<int> hex;
            NumericBinding<int> number;
            BoundComboBox<int> named;
            LookupLabel<int> label;
            ButtonField button;
            BoundObjectComboBox objects;
            ObjectLookupLabel objectLabel;
            using (host.Scope)
            {
                // Bindings below share the block: the flags group and the lookup label both read
                // the int at 12, and the object combo box and object label are not bound at all.
                page = new TabPageDialog("p", "Page");
                using (page.Scope)
                {
                    text = new TextBinding<int>("Health");
                    text.BindPointer((IntPtr)S);
                    check = new CheckBoxField("Alive");
                    ((ValueBinding<bool>)check).BindPointer((IntPtr)S, 4);
                    choice = new ChoiceField<int>("Class", null, new[] { "a", "b", "c" });
                    choice.BindPointer((IntPtr)S, 8);
                    flags = new FlagsCheckBoxGroup<int>("Flags", null, new[] { "x", "y", "z" });
                    flags.BindPointer((IntPtr)S, 12);
                    hex = new HexTextBinding<int>("Hex");
                    hex.BindPointer((IntPtr)S, 20);
                    number = new NumericBinding<int>("Number");
                    number.BindPointer((IntPtr)S, 24);
                    named = new BoundComboBox<int>("Named", null, new[] { new FlagItem<int>(2, "two"), new FlagItem<int>(5, "five") });
                    named.BindPointer((IntPtr)S, 28);
                    label = new LookupLabel<int>("Label", null, new[] { new FlagItem<int>(5, "five") });
                    label.BindPointer((IntPtr)S, 12);
                    button = new ButtonField("Go");
                    ((ValueBinding<bool>)button).BindPointer((IntPtr)S, 16);
                    objects = new BoundObjectComboBox("Objects", null, new[] { new ObjectEntry(2, "two"), new ObjectEntry(5, "five") });
                    objectLabel = new ObjectLookupLabel("ObjectLabel", null, new[] { new ObjectEntry(5, "five") });
                }
            }
            // Null clears the object drop-down's choice, and the object label keeps its text.
            objects.LoadValue((object)5);
            // 5 matches the second ObjectEntry, so index 1 is selected.
            Assert.Equal(1, objects.ComboBox.SelectedIndex);
            objects.LoadValue((object)null);
            Assert.Equal(-1, objects.ComboBox.SelectedIndex);
            objectLabel.LoadValue((object)5);
            objectLabel.LoadValue((object)null);
            Assert.Equal("five", objectLabel.Control().Text);
            // The int at 20 is 0x000000FF, and the box shows it as lowercase hex with no prefix.
            Assert.Equal("ff", hex.TextInput.Text);
            Assert.Equal("9", number.NumericInput.Text);
            // Read-only is shown by disabling the numeric input.
            number.SetReadOnly(true);
            Assert.False(number.NumericInput.Enabled);
            // The int 5 at 28 matches the FlagItem (5, "five").
            Assert.Equal("five", named.ComboBox.Text);
            // Reads the same int 5 at offset 12 that the flags group shows as bits.
            Assert.Equal("five", label.Control().Text);
            // Offset 16 starts at zero, so the 1 read back can only come from the click.
            button.GetButton().PerformClick();
            Assert.Equal(1, Peek(16));

            Assert.Same(page.GetTabPage(), host.TabControl().TabPages[0]);
            // Values are shown straight after the scopes close, with no TryApply call.
            Assert.Equal("100", text.TextInput.Text);
            Assert.True(check.GetCheckBox().Checked);
            Assert.Equal(2, choice.ComboBox.SelectedIndex);
            // 5 is binary 101, so boxes x and z are ticked and y is not.
            Assert.Equal(new[] { true, false, true }, flags.CheckBoxes.Select(c => c.Checked));

            text.TextInput.Text = "250";
            choice.ComboBox.SelectedIndex = 1;
            flags.CheckBoxes[1].Checked = true;
            // TryCancel writes every edited control to memory: 250, index 1, and flags 5 | 2 = 7.
            Assert.True(host.TryCancel());
            Assert.Equal(250, Peek(0));
            Assert.Equal(1, Peek(8));
            Assert.Equal(7, Peek(12));

            // Store.Write changes memory behind the text box without touching the control;
            // TryApply then reloads the control, so it shows 42.
            text.Store.Write(42);
            Assert.True(host.TryApply());
            Assert.Equal("42", text.TextInput.Text);
        }

        [Fact]
        public void C6_builders_add_to_the_current_dialog()
        {
            using (host.Scope)
            {
                var page = new TabPageDialog("p", "Page");
                using (page.Scope)
                {
                    // These builders take no container and attach to the page whose scope is open.
                    var label = FormBuilder.AddLabel("label");
                    var button = FormBuilder.AddButton("go", null);
                    var list = FormBuilder.AddListBox(new[] { "a", "b" });
                    // The stepper is given the container explicitly; it starts at 3, and StepUp
                    // raises it by one.
                    var stepper = FormBuilder.AddNumericStepper(page.GetContainer(), 9, 3);
                    Assert.All(new Control[] { label, button, list }, c => Assert.Same(page.GetTabPage(), c.Parent));
                    Assert.Equal(3, stepper.CurrentValue);
                    stepper.StepUp();
                    Assert.Equal(4, stepper.CurrentValue);
                }
            }
        }

        [Fact]
        public void A_closing_handler_that_vetoes_keeps_the_page_values()
        {
            TextBinding<int> text;
            using (host.Scope)
            {
                var page = new TabPageDialog("p", "Page");
                using (page.Scope)
                {
                    text = new TextBinding<int>("Health");
                    text.BindPointer((IntPtr)S);
                }
            }
            // With a Refreshing handler that calls Visible(true), TryApply returns false and
            // leaves the box at 100, even though memory now holds 42.
            host.Refreshing += e => e.Visible(true);
            text.Store.Write(42);
            Assert.False(host.TryApply());
            Assert.Equal("100", text.TextInput.Text);
        }

        [Fact]
        public void Check_box_group_hints_go_to_their_boxes_and_an_empty_group_builds()
        {
            FlagsCheckBoxGroup<int> flags, empty;
            using (host.Scope)
            {
                var page = new TabPageDialog("p", "Page");
                using (page.Scope)
                {
                    // Hints match boxes by index, so "hy" belongs to the second box.
                    flags = new FlagsCheckBoxGroup<int>("Flags", null, new[] { "x", "y" }) { Hints = new[] { "hx", "hy" } };
                    flags.BindPointer((IntPtr)S, 12);
                    // An empty label list builds no boxes, and binding it to offset 12 must still
                    // succeed.
                    empty = new FlagsCheckBoxGroup<int>("None", null, new string[0]);
                    empty.BindPointer((IntPtr)S, 12);
                }
            }
            // Hints are set on the shared default tooltip, not on one owned by the group.
            var tips = WinFormsExtensions.GetDefaultToolTip();
            Assert.Equal("hy", tips.GetToolTip(flags.CheckBoxes[1]));
            Assert.Empty(empty.CheckBoxes);
        }

        /// <summary>
        /// Builds one page holding a Health box bound to offset 0 and hands back both the binding
        /// and the page.
        /// </summary>
        TextBinding<int> HealthPage(out TabPageDialog page)
        {
            TextBinding<int> text;
            using (host.Scope)
            {
                page = new TabPageDialog("p", "Page");
                using (page.Scope)
                {
                    text = new TextBinding<int>("Health");
                    text.BindPointer((IntPtr)S);
                }
            }
            return text;
        }

        [Fact]
        public void Save_and_load_round_trip_the_values_through_a_json_file()
        {
            // A GUID file name in the temp folder keeps parallel runs from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            var text = HealthPage(out _);
            try
            {
                // AnswerFileDialog fills the file dialog the host opens with path, so the save
                // writes the current "100" there.
                using (DialogDriver.AnswerFileDialog(path)) host.SaveValuesToFile(null, EventArgs.Empty);
                text.TextInput.Text = "7";
                // Loading the saved file replaces the edited "7" with the saved "100".
                using (DialogDriver.AnswerFileDialog(path)) host.LoadValuesFromFile(null, EventArgs.Empty);
                Assert.Equal("100", text.TextInput.Text);
            }
            finally
            {
                // Runs even when an assertion fails, so the temp file is always removed.
                File.Delete(path);
            }
        }

        [Fact]
        public void The_number_dialog_adds_a_signed_number_to_every_entry()
        {
            var text = HealthPage(out var page);
            // Adds the standard buttons; the value button is then found by its text "ValueText".
            page.AttachStandardButtons(page.GetContainer(), false, true);
            var value = DialogDriver.Descendants(page.GetTabPage()).OfType<Button>().Single(b => b.Text == "ValueText");
            // Answer queues a handler for the next dialog: it types "+16", ticks the dialog's only
            // check box and closes with OK.
            DialogDriver.Answer(dialog =>
            {
                DialogDriver.Descendants(dialog).OfType<TextBox>().Single().Text = "+16";
                DialogDriver.Descendants(dialog).OfType<CheckBox>().Single().Checked = true;
                dialog.DialogResult = DialogResult.OK;
            });
            // The click opens the dialog, and the number is added to the Health box: 100 + 16 =
            // 116.
            value.PerformClick();
            Assert.Equal("116", text.TextInput.Text);

            // A signed hex number subtracts; text that is no number changes nothing.
            foreach (var input in new[] { "-0x10", "zz" })
            {
                DialogDriver.Answer(dialog =>
                {
                    DialogDriver.Descendants(dialog).OfType<TextBox>().Single().Text = input;
                    dialog.DialogResult = DialogResult.OK;
                });
                value.PerformClick();
                // First pass: 116 − 0x10 (16) = 100. Second pass: "zz" leaves the 100.
                Assert.Equal("100", text.TextInput.Text);
            }
        }

        [Fact]
        public void A_long_choice_list_offers_the_search_dialog()
        {
            ChoiceField<int> choice;
            using (host.Scope)
            {
                var page = new TabPageDialog("p", "Page");
                using (page.Scope)
                {
                    // Twelve choices, c0 to c11.
                    choice = new ChoiceField<int>("Class", null, Enumerable.Range(0, 12).Select(i => "c" + i).ToArray());
                    choice.BindPointer((IntPtr)S, 8);
                }
            }
            // The search button is the only Button among the field's host items.
            var browse = choice.GetHost().OfType<ControlItem>().Select(i => i.Control).OfType<Button>().Single();
            DialogDriver.Answer(dialog =>
            {
                // Typing "c11" narrows the list, and picking its first row selects index 11.
                DialogDriver.Descendants(dialog).OfType<TextBox>().Single().Text = "c11";
                DialogDriver.Descendants(dialog).OfType<ListBox>().Single().SelectedIndex = 0;
                dialog.DialogResult = DialogResult.OK;
            });
            browse.PerformClick();
            Assert.Equal(11, choice.ComboBox.SelectedIndex);
        }

        [Fact]
        public void A_nested_tab_group_shows_its_pages()
        {
            TabHostControl group;
            TabPageDialog inner;
            TextBinding<int> text;
            using (host.Scope)
            {
                group = new TabHostControl("g", "Group");
                using (group.Scope)
                {
                    inner = new TabPageDialog("i", "Inner");
                    using (inner.Scope)
                    {
                        text = new TextBinding<int>("Health");
                        text.BindPointer((IntPtr)S);
                    }
                }
            }
            // The inner page's tab sits in the group's own TabControl, not in the host's.
            Assert.Same(group.TabControl(), inner.GetTabPage().Parent);
            // The nested binding reads offset 0 like a top-level one does.
            Assert.Equal("100", text.TextInput.Text);
        }

        [Fact]
        public void Group_boxes_labelled_rows_and_pop_up_windows_show_their_entries()
        {
            TextBinding<int> inBox, inRow, inPopup;
            PaddedPanel box;
            PopupForm popup;
            using (host.Scope)
            {
                var page = new TabPageDialog("p", "Page");
                using (page.Scope)
                {
                    box = new PaddedPanel("b", "Box");
                    using (box.Scope)
                    {
                        inBox = new TextBinding<int>("Health");
                        inBox.BindPointer((IntPtr)S);
                    }
                    // The row is used only for its scope, so its entry is checked by value alone.
                    using (new LabeledContainer("r", "Row").Scope)
                    {
                        inRow = new TextBinding<int>("Class");
                        inRow.BindPointer((IntPtr)S, 8);
                    }
                    popup = new PopupForm("w", "Window");
                    using (popup.Scope)
                    {
                        inPopup = new TextBinding<int>("Flags");
                        inPopup.BindPointer((IntPtr)S, 12);
                    }
                }
            }
            Assert.Equal("100", inBox.TextInput.Text);
            // A PaddedPanel hosts its entries in a PageGroupBox.
            Assert.IsType<PageGroupBox>(((DialogBase)box).GetHostControl());
            // Text bindings show raw ints: 2 from offset 8 and 5 from offset 12.
            Assert.Equal("2", inRow.TextInput.Text);
            Assert.Equal("5", inPopup.TextInput.Text);
            // Entries made in the pop-up's scope belong to its dialog, not to the test form.
            Assert.Same(popup.GetDialog(), inPopup.TextInput.FindForm());
        }
    }
}

namespace Security.Tests
{
    /// <summary>
    /// These tests use no process and no fixture form.
    /// </summary>
    public class ChoiceEditorTests
    {
        /// <summary>
        /// The smallest ChoiceEditor that can be built; choice changes do nothing, so only the
        /// search logic runs.
        /// </summary>
        class Picker : ChoiceEditor
        {
            public Picker(string[] choices) : base(choices) { }
            protected override void OnChoiceChanged(object sender, EventArgs e) { }
        }

        [Fact]
        public void A_pop_up_window_without_a_parent_builds_while_no_form_is_open()
        {
            // Checks that no form is open, so the pop-up below has no form it could take as its
            // owner.
            Assert.Empty(Application.OpenForms.Cast<Form>());
            var popup = new PopupForm("w", "Window");
            using (popup.Scope) { }
            // With no form open, the pop-up's dialog is built without an owner.
            Assert.Null(popup.GetDialog().Owner);
        }

        [Fact]
        public void A_search_that_matches_nothing_picks_no_choice()
        {
            var picker = new Picker(new[] { "ab", "cd", "abc" });
            using var form = new PageForm(picker);
            form.Show();
            // "zz" is not part of "ab", "cd" or "abc".
            picker.ComboBox.Text = "zz";
            // Clicks the editor's only button, its search.
            picker.OfType<ControlItem>().Select(i => i.Control).OfType<Button>().Single().PerformClick();
            // With no match, no choice is selected, rather than falling back to the first one.
            Assert.Equal(-1, picker.SelectedChoiceIndex);
        }
    }
}

namespace Security.Tests
{
    public class CheckBoxBindingTests
    {
        /// <summary>
        /// Counts TryCancel calls and throws on the first one only.
        /// </summary>
        class Failing : CheckBoxBinding
        {
            public int Writes;
            public override bool TryCancel() { if (++Writes == 1) throw new InvalidOperationException(); return true; }
        }

        [Fact]
        public void A_failed_write_flips_the_box_back_and_the_next_change_still_writes()
        {
            var box = new Failing();
            // With apply-on-change on, each change of the box calls TryCancel, which is the write
            // counted in Writes.
            box.SetApplyOnChange(true);
            // The exception from the first write escapes the Checked setter.
            Assert.Throws<InvalidOperationException>(() => box.CheckBox.Checked = true);
            // After the failed write the box is unticked again, so it does not show a value that
            // was never written.
            Assert.False(box.CheckBox.Checked);
            box.CheckBox.Checked = true;
            // The second change calls TryCancel again, so a failure leaves the binding usable.
            Assert.Equal(2, box.Writes);
        }
    
}
}
