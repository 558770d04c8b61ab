using System;
using System.Linq;
using System.Windows.Forms;
using Annotations;
using Utilities;
using Xunit;

namespace Security.Tests
{
    public class ShellTests
    {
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
    }
}
