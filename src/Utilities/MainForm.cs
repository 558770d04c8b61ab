/*
 * MDI container window sized and DPI-scaled the same way as BaseForm's page windows, which
 * ShowWithParent can place inside it. AddBottomPanel docks a console panel at the bottom, creating
 * it only once. SetTitle formats the caption with the executing assembly's major and minor
 * version.
 */
namespace Utilities
{
    using Annotations;
    using Resources;
    using System.Drawing;

    public class MainForm : System.Windows.Forms.Form
    {
        private ConsolePanel bottomPanel;
        protected ConsolePanel BottomPanel() => bottomPanel;
        protected void SetBottomPanel(ConsolePanel value) => bottomPanel = value;

        public virtual Size DefaultSize() => new Size(640, 960);

        public MainForm()
        {
            IsMdiContainer = true;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScaleDimensions = WinFormsExtensions.ReferenceSize;
            // DefaultSize is virtual and called from this constructor, so an override runs before
            // the subclass constructor body.
            Size = DefaultSize();
        }

        public void AddBottomPanel()
        {
            if (BottomPanel() != null) return;
            SetBottomPanel(BaseForm.CreateBottomPanel());
            BottomPanel().Dock = System.Windows.Forms.DockStyle.Bottom;
            Controls.Add(BottomPanel());
        }

        public virtual void SetTitle(string title)
        {
            var version = System.Reflection.Assembly.GetExecutingAssembly()
                .GetName().Version;
            Text = string.Format(StringTable.GetString84(), title, version.Major, version.Minor);
        }
    }
}
