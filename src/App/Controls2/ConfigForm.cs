/*
 * Abstract base form that builds a top row (attach button, status label, always-on-top box) above
 * a tab control, lets a subclass fill the tabs in BuildContent, and keeps the status label in step
 * with attaching to a target process. The constructor gets Host from the virtual CreateHost, hooks
 * the attach and detach events, and attaches again when the form is first shown. Initialize must
 * run before anything touches StatusLabel, Tabs or Pages. Tab contents can be deferred:
 * CreateAction parks a PageAction in a TabPage's Tag, and selecting that tab builds it once,
 * dependencies first. SetupHotkeys picks a hotkey mechanism and registers Entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Accessors;
using Annotations;
using App.Bindings;
using App.Codegen;
using App.Controls;
using Editors;
using Mapping;
using Native;
using Resources;
using Utilities;

namespace App.Controls2
{
    /// <summary>
    /// UIを管理する基底クラス
    /// </summary>
    public abstract class ConfigForm : BaseForm
    {
        private Label StatusLabel { get; set; }
        public TabControl Tabs { get; private set; }

        public MemoryAccessor Host { get; private set; }

        public TabControlHost TabHost { get; private set; }

        public IHotkeyManager HotkeyManager { get; private set; }

        private string title;

        public string GetTitle() => title;

        protected void SetTitle(string value) => title = value;

        private string subtitle;

        public string GetSubtitle() => subtitle;

        protected void SetSubtitle(string value) => subtitle = value;

        private bool busy;

        public bool GetBusy() => busy;

        protected void SetBusy(bool value) => busy = value;

        public Hotkey[] Entries { get; protected set; }

        /// <summary>
        /// Read only by Initialize, so SetShowButtonContainer must be called before Initialize to
        /// have any effect.
        /// </summary>
        private bool showButtonContainer;

        /// <summary>ボタンのコンテナタブを表示するかどうか</summary>
        public bool ShowButtonContainer => showButtonContainer;

        public void SetShowButtonContainer(bool value) => showButtonContainer = value;

        public LayoutContainer ButtonContainer { get; private set; }

        /// <summary>
        /// Set by UpdateCaption; OnHostAttached reads it to skip rewriting a caption that already
        /// shows attached.
        /// </summary>
        private bool IsAttached { get; set; }

        protected abstract void BuildContent();

        /// <summary>
        /// CreateHost is virtual and is called here, so a subclass override runs before that
        /// subclass's constructor body and must not depend on state set there.
        /// </summary>
        public ConfigForm()
        {
            Host = CreateHost();
            ProcessAttacher attacher = Attacher;
            if (attacher != null)
            {
                attacher.AddAttached(new ProcessEventHandler(OnHostAttached));
                attacher.AddDetaching(new ProcessEventHandler(OnHostDetaching));
            }

            base.HostForm().Shown += OnShown;
        }

        /// <summary>
        /// Host itself when it is a ProcessAttacher, or the process an IProcessSource host hands
        /// out; null for any other host, which makes IsProcessRunning false and leaves TryAttach
        /// with Host.TryAttach alone.
        /// </summary>
        public ProcessAttacher Attacher
        {
            get
            {
                if (Host is ProcessAttacher attacher) return attacher;
                if (Host is IProcessSource source) return source.GetProcess();
                return null;
            }
        }

        public bool IsProcessRunning => Attacher?.IsProcessRunning ?? false;


        public override void Initialize()
        {
            base.Initialize();
            // Layout stays suspended while all controls and tab contents are added, and is resumed
            // at the end without forcing an immediate layout pass.
            base.HostForm().SuspendLayout();

            FlowLayout layout = base.PrimarySizer();
            FlowLayout topRow = new FlowLayout(LayoutDirection.Horizontal);
            layout.AddContainer(topRow, 0);

            Button attachButton = new Button() { Text = ErrorMessages.e() };
            attachButton.Click += (s, e) => Attach();
            topRow.AddControl(attachButton, 0, LabelAlignment.CenterVertical);
            StatusLabel = new Label
            {
                TextAlign = ContentAlignment.MiddleLeft,
                AutoEllipsis = true,
                UseCompatibleTextRendering = true
            };
            topRow.AddControl(StatusLabel);

            CheckBox topMost = new CheckBox { Text = ErrorMessages.ad(), TextAlign = ContentAlignment.MiddleCenter };
            topMost.CheckedChanged += OnTopMostChanged;
            topRow.AddControl(topMost, 0);

            Tabs = new TabControl()
            {
                Width = base.HostForm().Width,
            };
            Tabs.Selected += (s, e) => SelectCurrentPage();

            // With the button container on, a horizontal row holds the container left of the tabs,
            // its minimum size taken from the attach button.
            if (ShowButtonContainer)
            {
                FlowLayout main = new FlowLayout(LayoutDirection.Horizontal);
                ButtonContainer = new FlowLayout(LayoutDirection.Horizontal);
                ButtonContainer.MinimumSize = attachButton.Size;
                main.AddContainer(ButtonContainer, 0);
                main.AddControl(Tabs);

                layout.AddContainer(main);
            }
            else
            {
                layout.AddControl(Tabs);
            }

            // BuildContent runs between the TabHost scope calls; static helpers used while
            // building, such as AddButtons and CreateLabel, place their controls through
            // ControlBase.CurrentHost().
            TabHost = new TabControlHost(Tabs, Host);
            TabHost.BeginScope();

            BuildContent();

            TabHost.EndScope();

            // Pages is still null here, so the first selected tab's pending PageAction is built
            // but OnPageSelected is not raised for it.
            SelectCurrentPage();

            // Each IDisplayable child is stored at its TabPage's TabIndex, which SelectPage uses
            // to find it; slots for tabs without an IDisplayable stay null.
            Pages = new IDisplayable[Tabs.TabCount];
            foreach (IDisplayable tab in TabHost.Children.OfType<IDisplayable>()) Pages[tab.GetTabPage().TabIndex] = tab;

            base.ResetScale();
            base.HostForm().ResumeLayout(false);
        }

        protected virtual void OnShown(object sender, EventArgs e) => Attach();

        /// <summary>
        /// A failing Host.Reset is logged rather than thrown, so closing the form is not
        /// interrupted.
        /// </summary>
        protected override void OnFormClosed(object sender, FormClosedEventArgs args)
        {
            base.OnFormClosed(sender, args);
            if (Host != null) {
                try {
                    Host.Reset();
                } catch (Exception e) {
                    ConsoleLog.Error(e);
                }
            }
        }

        protected virtual MemoryAccessor CreateHost() => new ProcessAttacher();

        /// <summary>名称にバージョン情報をつけて設定する</summary>
        public virtual void ApplyWindowTitle(string name)
        {
            // With no entry assembly the version is null and each version argument passes null
            // into the format.
            Version v = Assembly.GetEntryAssembly()?.GetName().Version;
            base.HostForm().Text = string.Format(StringTable.GetString313(), name, v?.Major, v?.Minor, v?.Build);
        }

        /// <summary>
        /// Host gets the first try; only when that fails or Host is null is the attacher asked to
        /// attach by title and subtitle. With no attacher either, the result is false.
        /// </summary>
        protected virtual bool TryAttach()
        {
            if(Host?.TryAttach() ?? false) return true;
            return Attacher?.Attach(GetTitle(), GetSubtitle()) ?? false;
        }

        public void Attach()
        {
            ProcessAttacher attacher = Attacher;
            // When a process is already attached, subclasses get OnHostDetaching before
            // reattaching, so state tied to the old process can be dropped first.
            if (attacher != null && attacher.IsProcessRunning)
            {
                OnHostDetaching(attacher);
            }

            UpdateCaption(TryAttach());
        }

        /// <summary>
        /// Shows the subtitle when set, else the title, with one of two messages chosen by the
        /// attached state; StatusLabel is created in Initialize, so this needs Initialize to have
        /// run.
        /// </summary>
        protected void UpdateCaption(bool attached)
        {
            IsAttached = attached;
            StatusLabel.Text = string.Format(StringTable.GetString314(), GetSubtitle() ?? GetTitle(), IsAttached ? ErrorMessages.p() : ErrorMessages.W());
        }

        protected bool AttachToFoundWindow()
        {
            return Attacher.AttachToFoundWindow(GetTitle(), GetSubtitle());
        }

        protected virtual void OnHostAttached(ProcessAttacher attacher)
        {
            if (!IsAttached) UpdateCaption(true);
            // Only a HotkeyFilter is rebound here; other managers are left as they are.
            if (!(HotkeyManager is HotkeyFilter filter)) return;

            // A nonzero thread id means the filter is still registered for an earlier process, so
            // it is unregistered before being pointed at the new thread and bitness.
            if (filter.GetThreadId() != 0) filter.Unregister();

            filter.SetThreadId(attacher.ThreadId);
            filter.SetIs32Bit(attacher.Is32Bit);
            filter.Register();
        }

        protected virtual void OnHostDetaching(ProcessAttacher attacher)
        {
        }

        public bool EnsureRunning() => Attacher.EnsureRunning();

        public IDisplayable[] Pages { get; private set; }

        /// <summary>
        /// Looks up by the tab control's selected position, so it is valid only after Initialize
        /// has filled Pages.
        /// </summary>
        public IDisplayable CurrentPage => Pages[Tabs.SelectedIndex];

        public void ApplyCurrentPage(object sender, EventArgs e) => CurrentPage.TryApply();

        protected virtual IEnumerable<Hotkey> GetHotkeys() => Array.Empty<Hotkey>();

        /// <param name="level"><see cref="IHotkeyManager"/>の生成タイプを指定する</param>
        protected void SetupHotkeys(Level level = Level.Medium)
        {
            // A null hotkey list leaves Entries and HotkeyManager as they were; an empty one still
            // sets Entries to an empty array.
            IEnumerable<Hotkey> hotkeys = GetHotkeys();
            if (hotkeys == null) return;

            Entries = hotkeys.ToArray();

            // Medium uses a HotkeyRegistry over a window owned by this form; High and Critical use
            // a HotkeyFilter, which OnHostAttached registers once a thread id is known; Maximum
            // installs a keyboard hook and registers it at once. Low, or any other value, creates
            // no manager, so RegisterEntries does nothing while Entries stays filled for
            // ShowSummary.
            switch (level)
            {
                case Level.Medium:
                {
                    HotkeyWindow window = new HotkeyWindow { Owner = base.HostForm() };
                    HotkeyManager = new HotkeyRegistry(window, true);
                    break;
                }
                case Level.High:
                {
                    HotkeyFilter filter = new HotkeyFilter(true);
                    base.HostForm().FormClosed += filter.OnFormClosed;
                    HotkeyManager = filter;
                    break;
                }
                case Level.Critical:
                {
                    HotkeyFilter filter = new HotkeyFilter(false);
                    base.HostForm().FormClosed += filter.OnFormClosed;
                    HotkeyManager = filter;
                    break;
                }
                case Level.Maximum:
                {
                    LowLevelKeyboardHook hook = new LowLevelKeyboardHook();
                    base.HostForm().FormClosed += hook.OnFormClosed;
                    HotkeyManager = hook;
                    hook.Register();
                    break;
                }
                case Level.Low:
                    break;
            }
            RegisterEntries();
        }

        private void RegisterEntries()
        {
            if (HotkeyManager is null) return;

            foreach (Hotkey entry in Entries)
            {
                // Entries without a key code are skipped here but still listed by ShowSummary.
                if (entry.GetKeyCode() != default) HotkeyManager.AddHotkey(entry.GetModifiers(), entry.GetKeyCode(), entry.GetAction());
            }
        }

        /// <summary>自分自身が最前面かどうかを切り替える</summary>
        private void OnTopMostChanged(object sender, EventArgs e)
        {
            (base.IsMdiChild() ? base.HostForm().ParentForm : base.HostForm()).TopMost = (sender as CheckBox).Checked;
        }

        #region ページ切り換え

        private void SelectCurrentPage()
        {
            SelectPage(this.Tabs.SelectedTab);
        }

        /// <summary>
        /// Builds the tab's pending PageAction, if its Tag holds one, before telling subclasses of
        /// the page change; a null tab does neither.
        /// </summary>
        protected void SelectPage(TabPage tab)
        {
            if (tab?.Tag is { } tag)
            {
                if (tag is PageAction pageAction)
                {
                    // アクションを実行する前に依存先を処理したいので
                    RunPageAction(pageAction);
                }
            }

            if (Pages != null && tab != null) OnPageSelected(Pages[tab.TabIndex]);
        }

        /// <summary><see cref="IDisplayable"/>が切り換わった時のイベント</summary>
        protected virtual void OnPageSelected(IDisplayable page)
        {
        }

        protected static void RunGuarded(DialogBase target, Action action)
        {
            target.BeginScope();
            action();
            target.EndScope();
        }

        /// <summary>
        /// The target is reset before the action is parked in its TabPage's Tag; a non-null Tag
        /// marks the page as not built yet, which RunPageAction checks and clears. Example:
        /// CreateAction(b, buildB, aAction) makes selecting b's tab first build a's page if its Tag
        /// is still set, then b.
        /// </summary>
        protected static PageAction CreateAction(IDisplayable target, Action action, PageAction depend = null)
        {
            target.Reset();
            PageAction pageAction = new PageAction(target, action, depend);
            target.GetTabPage().Tag = pageAction;
            return pageAction;
        }

        private void RunPageAction(PageAction pageAction)
        {
            // 依存先を先に呼んでおく
            // 依存先がnullか構築済み(Tagが消えている)の時なんもしない
            if (pageAction.Dependency != null && pageAction.Dependency.GetPage().GetTabPage().Tag != null) RunPageAction(pageAction.Dependency);

            IDisplayable page = pageAction.GetPage();
            page.BeginScope();

            try
            {
                // children is the live collection of the page, or of its single PagePanel, so
                // after the callback it also holds the controls the callback added.
                Control.ControlCollection children = page.GetTabPage().Controls;

                // scrollableかつ要素数１（Controlがアタッチされたフレームである）であれば中身を操作する
                if (children.Count == 1 && children[0] is PagePanel) children = children[0].Controls;

                // Snapshotting the controls before the callback lets only newly added ones be
                // scaled, so controls already present are not scaled twice.
                HashSet<object> existing = new HashSet<object>();
                foreach (object control in children) existing.Add(control);

                pageAction.GetCallback().Invoke();

                foreach (object c in children)
                {
                    if (!existing.Contains(c)) WinFormsExtensions.ScaleControl((Control)c);
                }
            }
            catch (Exception e)
            {
                // A failing callback is only logged; the Tag is still cleared below, so the page
                // counts as built and is not retried, and EndScope still runs.
                ConsoleLog.Error(e);
            }

            page.GetTabPage().Tag = null;
            page.EndScope();
        }

        #endregion

        #region 便利系

        public void SaveSettings()
        {
            // Does nothing when no settings binding exists.
            base.SettingsBinding?.Save();
        }

        public static void AddButtons(IEnumerable<(string, Action)> buttons, int columns = 4)
        {
            DialogBase host = ControlBase.CurrentHost();
            // Buttons fill a grid with the given column count; the grid goes into the current
            // host's container only after all buttons are made.
            GridLayout grid = new GridLayout(columns, 10, 10);
            foreach ((string text, Action action) in buttons)
            {
                ButtonBase button = new Button { Text = text, Margin = WinFormsExtensions.ButtonMargin };
                button.Click += (sender, e) => action();
                grid.AddControl(button, 0);
            }
            host.GetContainer().AddContainer(grid, 0);
        }

        public static void AddButtons(IEnumerable<(string, Delegate)> buttons, int columns = 4)
        {
            DialogBase host = ControlBase.CurrentHost();
            GridLayout grid = new GridLayout(columns, 10, 10);
            foreach ((string text, Delegate action) in buttons)
            {
                ButtonBase button;
                // The delegate's runtime type picks the control: Action and EventHandler get a
                // plain button, Action<bool> gets a ButtonCheckBox whose Checked state is passed
                // on click. Any other type throws before the grid is added, so none of that call's
                // buttons appear.
                switch (action)
                {
                    case Action callback:
                        button = new Button();
                        button.Click += (sender, e) => callback();
                        break;
                    case EventHandler handler:
                        button = new Button();
                        button.Click += handler;
                        break;
                    case Action<bool> checkedAction:
                        button = new ButtonCheckBox();
                        button.Click += (sender, e) => checkedAction((sender as ButtonCheckBox).Checked);
                        break;
                    default:
                        throw new InvalidOperationException(string.Format(StringTable.GetString315(), action));
                }
                button.Text = text;
                button.Margin = WinFormsExtensions.ButtonMargin;
                grid.AddControl(button, 0);
            }
            host.GetContainer().AddContainer(grid, 0);
        }

        protected void ShowPropertyGrid()
        {
            // Needs base.SettingsBinding to be set; the grid edits its bound object and the button
            // row below it saves through SaveSettings.
            LayoutContainer container = ControlBase.CurrentHost().GetContainer();
            PropertyGrid grid = new PropertyGrid
            {
                CommandsVisibleIfAvailable = true,
                PropertySort = PropertySort.Categorized,
                SelectedObject = base.SettingsBinding.GetBoundObject()
            };
            container.AddControl(grid);
            FlowLayout flow = new FlowLayout(LayoutDirection.Horizontal);
            container.AddContainer(flow, 0);
            WinFormsExtensions.CreateButton(flow, ErrorMessages.I(), WinFormsExtensions.ToEventHandler(new Action(SaveSettings)), 0, StringTable.GetString12(), false);
        }

        protected void ShowSummary()
        {
            if (Entries == null || Entries.Length == 0) return;

            LayoutContainer container = ActivePage.GetContainer();
            // Keeps to a two-column grid: the current container is reused when it already is one,
            // otherwise a new grid is nested in it and filled instead.
            if (!(container is Mapping.GridLayout))
            {
                Mapping.GridLayout grid = new Mapping.GridLayout(2, 0, 0);
                container.AddContainer(grid);
                container = grid;
            }

            foreach (Hotkey entry in Entries)
            {
                // Each entry adds its label and then its formatted keys, which the two columns
                // pair into one row.
                container.AddControl(new Label { Text = entry.GetLabel() }, 0, LabelAlignment.Expand);
                container.AddControl(new Label { Text = WinFormsExtensions.FormatKeyShared(entry.GetKeys()) }, 0, LabelAlignment.CenterVertical);
            }
        }

        /// <summary>
        /// Needs the current host to be an IDisplayable, since ActivePage is null otherwise.
        /// </summary>
        public static Label CreateLabel(string label)
        {
            Label l = new Label
            {
                Text = label,
                TextAlign = ContentAlignment.TopCenter
            };
            ActivePage.GetContainer().AddControl(l);
            return l;
        }


        /// <summary>
        /// 容器レイアウト
        /// </summary>
        public static LayoutContainer ActivePanel => ActivePage.GetContainer();

        /// <summary>
        /// 容器としての<see cref="IDisplayable"/>
        /// </summary>
        public static IDisplayable ActivePage => ControlBase.CurrentHost() as IDisplayable;

        /// <summary>
        /// 容器としての<see cref="TabPageDialog"/>
        /// </summary>
        public static TabPageDialog ActiveTabPageDialog => ControlBase.CurrentHost() as TabPageDialog;

        /// <summary>
        /// 容器としての<see cref="TabHostControl"/>
        /// </summary>
        public static TabHostControl ActiveTabHost => ControlBase.CurrentHost() as TabHostControl;

        #endregion

        #region active

        /// <summary>active/unactive切り替えのためのメソッド</summary>
        public BusyScope CreateBusyScope()
        {
            // Use in a using block: busy is set while the scope lives and cleared on dispose. It
            // is one flag, not a count, so the first nested scope to be disposed clears it.
            return new BusyScope(this);
        }

        public class BusyScope : DisposableBase
        {
            private ConfigForm owner;

            public ConfigForm Owner => owner;

            public void SetOwner(ConfigForm owner)
            {
                this.owner = owner;
            }

            public BusyScope(ConfigForm pane)
            {
                SetOwner(pane);
                Owner.SetBusy(true);
            }

            /// <summary>
            /// Clears busy whether called from Dispose or from finalization.
            /// </summary>
            protected override void ReleaseResources(bool disposing)
            {
                Owner.SetBusy(false);
            }
        }

        #endregion
    }
}
