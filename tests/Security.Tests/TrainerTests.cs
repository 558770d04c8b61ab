/*
 * Tests the example trainer window over the example's game process. It covers attaching to the
 * game and writing values into its memory, tabs built once on first selection after their
 * dependency, the heal hotkey, the about tab, refusal of an unwireable button delegate, and the
 * preset editor with its index file. xUnit makes a fresh instance for each test, so each test gets
 * its own game, trainer and shown form, and Dispose closes the form and ends the game.
 * HotkeyLevelTests runs a settings form with two hotkeys at each Level and counts which presses
 * reach it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using Annotations;
using App.Bindings;
using App.Codegen;
using App.Controls;
using App.Controls2;
using Editors;
using Example;
using Lib.PInvoke;
using Native;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The example's trainer window over its stand-in game, as the example opens it.
    /// </summary>
    public class TrainerTests : IDisposable
    {
        readonly StandInProcess game = ExampleTrainer.StartGame();
        /// <summary>
        /// The trainer appends to this shared list as tabs are built and buttons run, so its order
        /// records the build order.
        /// </summary>
        readonly List<string> built = new List<string>();
        readonly Trainer trainer;
        readonly Form form;
        /// <summary>
        /// A per-instance folder for the preset index; only the preset-file test creates it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        /// <summary>The example's trainer with one more tab, built on selection after the tab it depends on.</summary>
        class Trainer : ExampleTrainer
        {
            readonly List<string> built;

            /// <summary>
            /// Path of the preset index file handed to the "Index" tab's PresetEditor.
            /// </summary>
            readonly string index;

            public Trainer(List<string> built, string index)
            {
                this.built = built;
                this.index = index;
            }

            /// <summary>
            /// "More" and "Also" both name "dep" as their dependency, so the first of them to be
            /// selected builds "dep" before itself.
            /// </summary>
            protected override void BuildContent()
            {
                base.BuildContent();
                var first = CreateAction(new TabPageDialog("dep", "Dep"), () => built.Add("dep"));
                CreateAction(new TabPageDialog("more", "More"), () =>
                {
                    built.Add("more");
                    ShowPropertyGrid();
                    AddButtons(new (string, Action)[] { ("Say", () => built.Add("say")) });
                }, first);
                CreateAction(new TabPageDialog("also", "Also"), () => built.Add("also"), first);
                // The editor is created inside the page's Scope, which makes it part of that page.
                using (new TabPageDialog("index", "Index").Scope) new PresetEditor("Position", null, null, index);
            }
        }

        public TrainerTests()
        {
            trainer = new Trainer(built, Path.Combine(dir, "index.json"));
            form = trainer.Open();
            form.Show();
            // Lets pending window messages run before the tests read the controls.
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Close();
            form.Dispose();
            game.Exit();
        }

        IEnumerable<Control> All => DialogDriver.Descendants(form);

        /// <summary>
        /// Returns the first descendant whose text matches; First throws if none does.
        /// </summary>
        Control Find(string text) => All.First(c => c.Text == text);

        /// <summary>
        /// Reads three consecutive floats starting 16 bytes past Game, for example i = 2 reads Game
        /// + 24.
        /// </summary>
        float[] Position() => Enumerable.Range(0, 3).Select(i => trainer.Host.ReadAs<float>((IntPtr)(ExampleTrainer.Game + 16 + 4 * i))).ToArray();

        void Select(string tab) => trainer.Tabs.SelectedTab = trainer.Tabs.TabPages.Cast<TabPage>().Single(p => p.Text == tab);

        [Fact]
        public void C3_attaches_shows_and_writes_values_and_reports_the_game_gone()
        {
            // The status text of the label beside the control with text "e".
            Assert.Equal("#314 #381 p", Find("e").Parent.Controls.OfType<Label>().Single().Text);
            var page = (DialogBase)trainer.Pages[0];
            var health = page.Children.OfType<NumericBinding<int>>().Single();
            // 80 is the health value read from the game at attach.
            Assert.Equal("80", health.NumericInput.Text);
            Assert.True(page.Children.OfType<App.Codegen.CheckBoxField>().Single().GetCheckBox().Checked);
            Assert.Equal("Mage", page.Children.OfType<ChoiceField<int>>().Single().ComboBox.Text);

            health.NumericInput.Text = "120";
            // Enter commits the typed text, which writes 120 into the game's memory at Game.
            health.OnKeyDown(null, new KeyEventArgs(Keys.Enter));
            Assert.Equal(120, trainer.Host.ReadAs<int>((IntPtr)ExampleTrainer.Game));

            // With the game gone, clicking "e" again changes the status text.
            game.Exit();
            ((Button)Find("e")).PerformClick();
            Assert.Equal("#314 #381 W", Find("e").Parent.Controls.OfType<Label>().Single().Text);

            ((CheckBox)Find("ad")).Checked = true;
            Assert.True(form.TopMost);
            trainer.ApplyWindowTitle("X");
            Assert.StartsWith("#313 #382X ", form.Text);
            // The busy flag is set only while the scope lives.
            using (trainer.CreateBusyScope()) Assert.True(trainer.GetBusy());
            Assert.False(trainer.GetBusy());
        }

        [Fact]
        public void C3_a_tab_is_built_once_on_first_selection_after_its_dependency()
        {
            // No tab content is built at startup.
            Assert.Empty(built);
            Select("More");
            Select("Game");
            Select("More");
            // Selecting "More" twice builds it once, with "dep" first.
            Assert.Equal(new[] { "dep", "more" }, built);
            Assert.IsType<AppSettings>(All.OfType<PropertyGrid>().Single().SelectedObject);
            ((Button)Find("Say")).PerformClick();
            Assert.Equal("say", built.Last());
            // "Also" builds only itself, since "dep" was already built.
            Select("Also");
            Assert.Equal(new[] { "dep", "more", "say", "also" }, built);

            Select("Hotkeys");
            Assert.Contains(All, c => c is Label && c.Text == "Heal");
            Assert.Contains(All, c => c is Label && c.Text == WinFormsExtensions.FormatKeyShared(Keys.F1));
        }

        [Fact]
        public void C4_the_examples_hotkey_heals_through_its_registered_hotkey()
        {
            // F1 is the heal hotkey, which sets health in the game to 100.
            Keyboard.Press(Keys.F1);
            Assert.Equal(100, trainer.Host.ReadAs<int>((IntPtr)ExampleTrainer.Game));
        }

        [Fact]
        public void A5_the_about_tab_shows_its_link_text_and_image()
        {
            Select("About");
            var link = All.OfType<LinkLabel>().Single();
            Assert.Equal("#90", link.Links[0].LinkData);
            Assert.Contains(All, c => c is Label && c.Text == "#92");
            Assert.NotNull(All.OfType<PictureBox>().Single().Image);
        }

        [Fact]
        public void A_button_grid_refuses_a_delegate_it_cannot_wire()
        {
            // Both scopes must be open so AddButtons has a page to add to.
            using (trainer.TabHost.Scope)
            using (new TabPageDialog("x", "X").Scope)
            {
                // A (string, Action) pair wires fine in BuildContent, but a Func<int> is rejected
                // with an error message starting "#315".
                var e = Assert.Throws<InvalidOperationException>(() => ConfigForm.AddButtons(new (string, Delegate)[] { ("f", new Func<int>(() => 1)) }));
                Assert.StartsWith("#315", e.Message);
            }
        }

        [Fact]
        public void C5_presets_edit_move_copy_paste_save_load_and_apply_the_position()
        {
            var editor = ((DialogBase)trainer.Pages[0]).Children.OfType<PresetEditor>().Single();
            void Click(string text) => ((Button)All.First(c => c is Button && c.Text == text)).PerformClick();
            // Before any edit the editor holds (1.5, 0, 0), and "Start" is added with that value.
            Assert.Equal(new Vector3(1.5f, 0, 0), editor.ReadValue());

            editor.GetNameBox().Text = "Start";
            Click("b");
            editor.WriteValue(new Vector3(1, 2, 3));
            editor.GetNameBox().Text = "Up";
            Click("b");
            // Renames the second item, "Up", to "Up2". The click on "#339" then moves it ahead of
            // "Start", and the selection follows it to index 0.
            editor.GetItemList().SelectedIndex = 1;
            editor.GetNameBox().Text = "Up2";
            Click("ae");
            Click("#339");
            Assert.Equal(new[] { "Up2", "Start" }, editor.Items.Select(i => i.Name));
            Assert.Equal(0, editor.GetItemList().SelectedIndex);
            Assert.Equal(new Vector3(1, 2, 3), editor.ReadValue());

            Click("H");
            // The copy puts the value on the clipboard as Vector3.ToString, and pasting the same
            // "<x, y, z>" form reads it back.
            Assert.Equal(new Vector3(1, 2, 3).ToString(), Clipboard.GetText());
            Clipboard.SetText("<4, 5, 6>");
            Click("X");
            Assert.Equal(new Vector3(4, 5, 6), editor.ReadValue());

            string file = Path.GetTempFileName();
            try
            {
                // Each answered dialog supplies the file for the save ("Z") and the load ("q");
                // "G" empties the list between them.
                DialogDriver.AnswerFileDialog(file);
                Click("Z");
                Click("G");
                Assert.Empty(editor.Items);
                DialogDriver.AnswerFileDialog(file);
                Click("q");
                Assert.Equal(new[] { "Up2", "Start" }, editor.Items.Select(i => i.Name));
            }
            finally
            {
                File.Delete(file);
            }
            editor.GetItemList().SelectedIndex = 0;
            // Index 0 is "Up2", so the click on "h" leaves only "Start".
            Click("h");
            Assert.Equal("Start", editor.Items.Single().Name);

            // Going through -1 makes index 0 a fresh selection, so "Start" is reloaded. Applying
            // it with "aF" is expected to leave (1.5, 0, 0) at the floats Position reads.
            editor.GetItemList().SelectedIndex = -1;
            editor.GetItemList().SelectedIndex = 0;
            Click("aF");
            Assert.Equal(new[] { 1.5f, 0, 0 }, Position());
        }
    
        [Fact]
        public void C5_a_preset_file_is_picked_from_its_index_and_saved_back()
        {
            Directory.CreateDirectory(dir);
            try
            {
                Utilities.JsonHelper.SaveJson(Path.Combine(dir, "a.json"), new[] { new PresetItem("P", new Vector3(7, 8, 9)) }, null);
                // The index lists one entry, "A", whose file a.json holds the single preset "P".
                File.WriteAllText(Path.Combine(dir, "index.json"), "[{\"name\":\"A\",\"file\":\"a.json\"}]");
                var editor = ((DialogBase)trainer.Pages.Last()).Children.OfType<PresetEditor>().Single();
                Select("Index");
                // Last is used because the index tab is the last page, so its buttons come after
                // any earlier ones with the same text.
                void Click(string text) => ((Button)All.Last(c => c is Button && c.Text == text)).PerformClick();

                // Answers the list dialog by choosing its first entry and confirming.
                DialogDriver.Answer(f => { ((ListChoiceDialog)f).GetList().SelectedIndex = 0; f.DialogResult = DialogResult.OK; });
                Click("f");
                Assert.Equal("P", editor.Items.Single().Name);
                editor.Items.Clear();
                // Saving the emptied list writes an empty array back to a.json.
                Click("z");
                Assert.Empty(Utilities.JsonHelper.LoadJson<PresetItem[]>(Path.Combine(dir, "a.json")));
                // Picking the preset again shows what was saved.
                DialogDriver.Answer(f => { ((ListChoiceDialog)f).GetList().SelectedIndex = 0; f.DialogResult = DialogResult.OK; });
                Click("f");
                Assert.Empty(editor.Items);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }

    /// <summary>A trainer window listening for its hotkeys at each level over the example's game.</summary>
    public class HotkeyLevelTests
    {
        /// <summary>
        /// A settings form that only sets up hotkeys at the given level and records each hotkey
        /// that fires.
        /// </summary>
        class Keyed : Mapping.SettingsFormBase
        {
            public readonly List<Keys> Pressed = new List<Keys>();
            readonly Level level;

            public Keyed(Level level) => this.level = level;

            protected override void BuildContent() => SetupHotkeys(level);

            /// <summary>
            /// Two hotkeys, F1 and Ctrl+F2, each recording its own key combination.
            /// </summary>
            protected override IEnumerable<Hotkey> GetHotkeys() => new[] { Keys.F1, Keys.Control | Keys.F2 }.Select(k => new Hotkey(k.ToString(), k, () => Pressed.Add(k)));
        }

        [Theory]
        [InlineData(Level.Low, false)]
        [InlineData(Level.Medium, false)]
        [InlineData(Level.High, true)]
        [InlineData(Level.Critical, true)]
        [InlineData(Level.Maximum, false)]
        public void Each_level_runs_the_entry_of_the_keys_pressed(Level level, bool onlyWhileTheTargetRuns)
        {
            var game = ExampleTrainer.StartGame();
            var trainer = new Keyed(level);
            var form = trainer.Open();
            form.Show();
            Application.DoEvents();
            try
            {
                // Only exact combinations fire. Ctrl+F1, plain F2 and Shift+Ctrl+F2 match neither
                // hotkey, and at Level.Low nothing fires.
                foreach (var keys in new[] { Keys.F1, Keys.Control | Keys.F1, Keys.F2, Keys.Control | Keys.F2, Keys.Shift | Keys.Control | Keys.F2 }) Keyboard.Press(keys);
                Assert.Equal(level == Level.Low ? new Keys[0] : new[] { Keys.F1, Keys.Control | Keys.F2 }, trainer.Pressed.ToArray());
                // After the game ends, F1 is pressed once more. High and Critical stay at 2
                // because they react only while the game runs; Medium and Maximum reach 3.
                game.Exit();
                Keyboard.Press(Keys.F1);
                Assert.Equal(level == Level.Low ? 0 : onlyWhileTheTargetRuns ? 2 : 3, trainer.Pressed.Count);
            }
            finally
            {
                form.Close();
                form.Dispose();
                game.Exit();
            }
        }
    }
}
