/*
 * Tests the application shell. MainForm gets a bottom console panel and a title, and a BaseForm
 * subclass opens either as an MDI child or as an owned window. The language menu stores its choice
 * in the settings file, console output is redirected into ConsolePanel with error text in red, and
 * JSON is saved and loaded through file dialogs answered by DialogDriver. Tests that change global
 * state, such as Console writers or settings files, put it back in finally blocks.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Utilities;
using Xunit;

namespace Security.Tests
{
    public class ShellTests
    {
        /// <summary>
        /// Adds nothing to BaseForm; the tests exercise BaseForm's own behaviour through it.
        /// </summary>
        private class ToolWindow : BaseForm
        {
        }

        [Fact]
        public void MainFormDocksConsolePanelAndTitlesWithVersion()
        {
            using var main = new MainForm();
            main.AddBottomPanel();
            main.SetTitle("T");
            Assert.True(main.IsMdiContainer);
            var panel = Assert.Single(main.Controls.OfType<ConsolePanel>());
            Assert.Equal(DockStyle.Bottom, panel.Dock);
            Assert.Equal("#84 T 1.0", main.Text);
        }

        [Fact]
        public void ToolWindowOpensAsMdiChildOrOwnedWindow()
        {
            using var main = new MainForm();
            main.Show();
            var child = new ToolWindow();
            // Open hands back the same form that HostForm reports.
            Assert.Same(child.HostForm(), child.Open());
            child.SetMdiChild(true);
            // The parent here is an MDI container, so the MDI-child flag takes effect.
            child.ShowWithParent(main);
            Assert.Same(main, child.HostForm().MdiParent);
            Assert.Contains(child.HostForm().GetPage().Items.OfType<ControlItem>(), i => i.Control is MenuStrip);

            var owned = new ToolWindow();
            owned.SetMdiChild(true);
            using var plain = new Form();
            // The same flag with a parent that is not an MDI container gives an owned window
            // instead of an MDI child.
            owned.ShowWithParent(plain);
            Assert.Same(plain, owned.HostForm().Owner);
            Assert.False(owned.IsMdiChild());
            owned.HostForm().Close();
            child.HostForm().Close();
        }

        [Fact]
        public void LanguageMenuStoresChoiceInSettingsFileAndOffersRestart()
        {
            var window = new ToolWindow();
            string file = window.SettingsFileName();
            // Removes any leftover settings file so the assertions read only what this test
            // writes.
            File.Delete(file);
            try
            {
                window.HostForm().Show();
                var language = (ToolStripMenuItem)window.HostForm().Controls.OfType<MenuStrip>().Single().Items[1];
                var alternate = (ToolStripMenuItem)language.DropDownItems["#78"];
                string offered = null;
                // Answers the next dialog by recording its text and cancelling, so the restart it
                // offers is declined.
                DialogDriver.Answer(box => { offered = box.Text; box.DialogResult = DialogResult.Cancel; });
                alternate.PerformClick();
                Assert.Equal("GetRestartCaption", offered);
                Assert.True(alternate.Checked);
                // Closing the window writes the settings file that the next two assertions read.
                window.HostForm().Close();
                Assert.Contains("\"#78\"", File.ReadAllText(file));
                Assert.Equal("#78", new BoundObject(typeof(AppSettings), file).GetBoundObject() is AppSettings s ? s.Language() : null);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ConsoleOutputShowsInPanelWithErrorsInRed()
        {
            // ConsolePanel redirects both writers, as the output assertions show, so the originals
            // are kept here to be restored.
            var stdout = Console.Out;
            var stderr = Console.Error;
            using var panel = new ConsolePanel();
            try
            {
                Console.Write('x');
                Console.WriteLine("out");
                Console.Error.WriteLine("err");
                ConsoleLog.Error("bad");
                var box = panel.GetOutput();
                // Character, line and error writes, plus ConsoleLog.Error, all land in the same
                // box in order.
                Assert.Equal("xout" + Environment.NewLine + "err" + Environment.NewLine + "bad" + Environment.NewLine, box.Text);
                box.Select(box.Text.IndexOf("err"), 3);
                Assert.Equal(Color.Red.ToArgb(), box.SelectionColor.ToArgb());
                // The first four characters, "xout", came from standard output and stay black.
                box.Select(0, 4);
                Assert.Equal(Color.Black.ToArgb(), box.SelectionColor.ToArgb());
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetError(stderr);
            }
        }

        [Fact]
        public void JsonRoundTripsThroughFileDialog()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            try
            {
                // Each scope answers the next file dialog with this path.
                using (DialogDriver.AnswerFileDialog(file))
                    Assert.True(WinFormsExtensions.TrySaveToFile(new[] { 1, 2, 3 }));
                using (DialogDriver.AnswerFileDialog(file))
                    Assert.Equal(new[] { 1, 2, 3 }, WinFormsExtensions.LoadFromFile<int[]>());
                // Cancelling the save dialog makes TrySaveToFile report false.
                DialogDriver.Answer(d => d.DialogResult = DialogResult.Cancel);
                Assert.False(WinFormsExtensions.TrySaveToFile(new[] { 4 }));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
