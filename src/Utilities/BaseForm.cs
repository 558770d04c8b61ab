/*
 * Base for tool windows. The constructor loads AppSettings through a BoundObject tied to a file
 * named after the assembly, and switches the UI culture if the saved language asks for it. It then
 * builds a PageForm with a menu strip and two vertical flow layouts, changing the culture before
 * the menu and layouts are built. Picking a language in the menu stores the choice and offers
 * Application.Restart to apply it. ShowWithParent makes the window an MDI child or an owned
 * window, and SetDragEnabled lets it be dragged by mouse presses anywhere on its surface.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Accessors;
using Annotations;
using App.Controls2;
using Resources;

namespace Utilities
{
    using Lib = Lib.PInvoke.User32;

    public abstract class BaseForm
    {
        public BaseForm()
        {
            SelfReference = new WeakReference<BaseForm>(this);
            var settings = CreateSettings();
            if (settings != null)
            {
                // The binding ties settings to its file. The object it hands back replaces settings and
                // is the one used from then on.
                SettingsBinding = new BoundObject(settings, SettingsFileName());
                settings = SettingsBinding.GetBoundObject() as AppSettings;
                // The culture changes only when the saved language equals the key that the
                // alternate-language menu item uses. Otherwise the thread keeps its culture.
                if (settings != null &&
                    settings.Language() == StringTable.GetString78())
                {
                    Thread.CurrentThread.CurrentUICulture =
                        new System.Globalization.CultureInfo(StringTable.GetString79());
                }
            }
            var form = new PageForm(null)
            {
                AutoScaleMode = AutoScaleMode.Dpi,
                AutoScaleDimensions = WinFormsExtensions.ReferenceSize,
                Size = DefaultSize()
            };
            form.SetPage(new FlowLayout(LayoutDirection.Vertical));
            SetHostForm(form);
            HostForm().FormClosed += OnFormClosed;
            HostForm().Font = new Font(StringTable.GetString80(),
                HostForm().Font.Size);
            // The title font uses the form's font family, three points larger.
            titleFont = new Font(
                HostForm().Font.FontFamily,
                HostForm().Font.Size + 3);

            // BuildMenu reads SettingsBinding to check the saved language, so it must run after
            // the settings are loaded above.
            BuildMenu();

            SetPrimarySizer(new FlowLayout(LayoutDirection.Vertical));
            SetSecondarySizer(new FlowLayout(LayoutDirection.Vertical));
            HostForm().GetPage().AddContainer(PrimarySizer());
            HostForm().GetPage().AddContainer(SecondarySizer(), 0);
        }

        /// <summary>
        /// The flag decides in ShowWithParent whether the window becomes an MDI child.
        /// </summary>
        public bool IsMdiChild() => mdiChild;
        public void SetMdiChild(bool value) => mdiChild = value;
        public PageForm HostForm() => hostForm;
        public void SetHostForm(PageForm value) => hostForm = value;
        public FlowLayout PrimarySizer() => primarySizer;
        public void SetPrimarySizer(FlowLayout value) => primarySizer = value;
        public FlowLayout SecondarySizer() => secondarySizer;
        public void SetSecondarySizer(FlowLayout value) => secondarySizer = value;
        public virtual Size DefaultSize() => new Size(640, 960);
        public Font TitleFont() => titleFont;

        protected ConsolePanel BottomPanel { get; set; }
        protected BoundObject SettingsBinding { get; set; }
        protected ToolStripMenuItem LanguageMenu { get; private set; }

        public string AssemblyName()
        {
            var fullName = GetType().Assembly.FullName;
            // Keeps the assembly full name up to the separator string. If the separator is absent,
            // IndexOf returns -1 and Substring throws.
            return fullName.Substring(0, fullName.IndexOf(StringTable.GetString81()));
        }

        public string SettingsFileName() => AssemblyName() + StringTable.GetString82();

        public void ShowWindow() => HostForm().Show();

        /// <summary>
        /// Adds the bottom panel once, runs the subclass Initialize, and returns the form without
        /// showing it.
        /// </summary>
        public Form Open()
        {
            EnsureBottomPanel();
            Initialize();
            return HostForm();
        }

        public virtual void Initialize() { }

        protected virtual AppSettings CreateSettings() => new AppSettings();

        public void ShowWithParent(Form parent)
        {
            // The flag is cleared when there is no parent or the parent is not an MDI container,
            // so such windows fall back to being owned.
            if (IsMdiChild())
            {
                if (parent == null || !parent.IsMdiContainer)
                    SetMdiChild(false);
            }
            if (IsMdiChild())
            {
                HostForm().MdiParent = parent;
            }
            else
            {
                HostForm().Owner = parent;
                // A window with no owner gets its bottom panel here.
                if (parent == null)
                    EnsureBottomPanel();
            }
            HostForm().Show();
        }

        public void ResetScale() => HostForm().AutoScaleDimensions = WinFormsExtensions.ReferenceSize;

        protected virtual void OnFormClosed(object sender,
            FormClosedEventArgs e)
        {
            // Overrides must call the base method, or the settings binding is not disposed.
            SettingsBinding?.Dispose();
        }

        private void OnCloseClick(object sender, EventArgs e)
            => HostForm().Close();

        /// <summary>
        /// Extra top-level menus are appended after File and Language; null adds none.
        /// </summary>
        protected virtual ToolStripItem[] CreateExtraMenus() => null;

        private void BuildMenu()
        {
            var menu = new MenuStrip();
            menu.ImageScalingSize = new Size(32, 32);
            menu.Dock = DockStyle.Top;
            menu.Items.Add(new ToolStripMenuItem(ErrorMessages.GetFileMenu(), null,
                new ToolStripMenuItem(ErrorMessages.GetCloseMenu(), null, OnCloseClick, Keys.W | Keys.Control)));
            // The fourth constructor argument sets each item's Name. That name is the language key
            // compared with AppSettings.Language.
            menu.Items.Add(LanguageMenu = new ToolStripMenuItem(ErrorMessages.GetLanguageMenu(), null,
                new ToolStripMenuItem(ErrorMessages.GetAltLanguageMenu(), null,
                    OnLanguageClick, StringTable.GetString78()),
                new ToolStripMenuItem(ErrorMessages.GetDefaultLanguageMenu(), null,
                    OnLanguageClick, StringTable.GetString83())));
            // Checks the item whose Name equals the saved language. With no settings the name is
            // null and nothing is checked.
            var name = (SettingsBinding?.GetBoundObject() as AppSettings)?.Language();
            foreach (var item in LanguageMenu.DropDownItems)
            {
                if (item is ToolStripMenuItem menuItem)
                {
                    menuItem.ImageScaling = ToolStripItemImageScaling.None;
                    if (name == menuItem.Name)
                        menuItem.Checked = true;
                }
            }
            var extraMenus = CreateExtraMenus();
            if (extraMenus != null)
                menu.Items.AddRange(extraMenus);
            HostForm().GetPage()?.AddControl(menu, 0);
        }

        private void OnLanguageClick(object sender, EventArgs e)
        {
            // Acts only when settings exist and the clicked language differs from the stored one.
            if (SettingsBinding?.GetBoundObject() is AppSettings settings && sender is ToolStripMenuItem clicked
                    && LanguageMenu != null && settings.Language() != clicked.Name)
            {
                // The new language is stored before asking, so it stays saved even if the restart
                // is declined. In that case only the check marks move to the clicked item.
                settings.SetLanguage(clicked.Name);
                if (MessageBox.Show(
                        ErrorMessages.GetRestartMessage(),
                        ErrorMessages.GetRestartCaption(),
                        MessageBoxButtons.OKCancel)== DialogResult.OK)
                {
                    Application.Restart();
                }
                else
                {
                    // The cast holds because BuildMenu adds only ToolStripMenuItems to this menu.
                    foreach (var item in LanguageMenu.DropDownItems) ((ToolStripMenuItem)item).Checked = false;
                    clicked.Checked = true;
                }
            }
        }

        private void EnsureBottomPanel()
        {
            // Makes the method idempotent, so Open and ShowWithParent can both call it.
            if (BottomPanel != null) return;
            BottomPanel = CreateBottomPanel();
            SecondarySizer().AddControl(BottomPanel, 0);
        }

        /// <summary>
        /// Shared factory, also used by MainForm for its docked panel.
        /// </summary>
        public static ConsolePanel CreateBottomPanel() => new ConsolePanel
        {
            MinimumSize = new Size(0, 150),
            Padding = new Padding(5)
        };

        public bool DragEnabled() => dragEnabled;

        public void SetDragEnabled(bool enabled)
        {
            // Attaches or detaches the handler only when the value changes, so repeated calls
            // never subscribe it twice.
            if (dragEnabled == enabled) return;
            dragEnabled = enabled;
            if (enabled)
                HostForm().MouseDown += OnMouseDown;
            else
                HostForm().MouseDown -= OnMouseDown;
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Runs on every mouse press on the form while SetDragEnabled(true) is in effect. Mouse
            // capture is released before the message is sent to the form's handle.
            Lib.ReleaseCapture();
            Lib.SendMessage(
                HostForm().Handle,
                0x0112u,
                new UIntPtr(0xF012u), System.IntPtr.Zero);
        }

        private bool mdiChild;
        private PageForm hostForm;
        private FlowLayout primarySizer;
        private FlowLayout secondarySizer;

        public readonly WeakReference<BaseForm> SelfReference;
        private readonly Font titleFont;
        private bool dragEnabled;
    }
}
