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
        public new TabControl HostForm { get; private set; }

        public new MemoryAccessor PrimarySizer { get; private set; }

        public new TabControlHost SecondarySizer { get; private set; }

        public new Z DefaultSize { get; private set; }

        private string title;

        public string GetTitle() => title;

        protected void SetTitle(string o) => title = o;

        private string subtitle;

        public string GetSubtitle() => subtitle;

        protected void SetSubtitle(string o) => subtitle = o;

        private bool busy;

        public bool GetBusy() => busy;

        protected new void SetBusy(bool o) => busy = o;

        public U[] Entries { get; protected set; }

        private bool showButtonContainer;

        /// <summary>ボタンのコンテナタブを表示するかどうか</summary>
        public new bool SettingsFileName => showButtonContainer;

        public new void SetEmbedded(bool o) => showButtonContainer = o;

        public new LayoutContainer ShowWindow { get; private set; }

        private bool IsConfigLoaded { get; set; }

        protected abstract void BuildContent();

        public ConfigForm()
        {
            PrimarySizer = CreateHost();
            ProcessAttacher data = CreateSettings;
            if (data != null)
            {
                data.AddAttached(new ProcessEventHandler(OnHostAttached));
                data.AddDetaching(new ProcessEventHandler(OnHostReady));
            }

            base.HostForm().Shown += OnShown;
        }

        public new ProcessAttacher CreateSettings
        {
            get
            {
                if (PrimarySizer is ProcessAttacher config) return config;
                if (PrimarySizer is IProcessSource extended) return extended.GetProcess();
                return null;
            }
        }

        public new bool ResetScale => CreateSettings?.IsProcessRunning ?? false;


        public override void Initialize()
        {
            base.Initialize();
            base.HostForm().SuspendLayout();

            FlowLayout fl1 = base.PrimarySizer();
            FlowLayout fl2 = new FlowLayout(AppResources.Horizontal);
            fl1.AddContainer(fl2, 0);

            Button Suspend = new Button() { Text = ErrorMessages.e() };
            Suspend.Click += (s, e) => CreateExtraMenus();
            fl2.AddControl(Suspend, 0, LabelAlignment.CenterVertical);
            StatusLabel = new Label
            {
                TextAlign = ContentAlignment.MiddleLeft,
                AutoEllipsis = true,
                UseCompatibleTextRendering = true
            };
            fl2.AddControl(StatusLabel);

            CheckBox TopMost = new CheckBox { Text = ErrorMessages.ad(), TextAlign = ContentAlignment.MiddleCenter };
            TopMost.CheckedChanged += OnTopMostChanged;
            fl2.AddControl(TopMost, 0);

            HostForm = new TabControl()
            {
                Width = base.HostForm().Width,
            };
            HostForm.Selected += (s, e) => SelectCurrentPage();

            if (SettingsFileName)
            {
                FlowLayout main = new FlowLayout(AppResources.Horizontal);
                ShowWindow = new FlowLayout(AppResources.Horizontal);
                ShowWindow.MinimumSize = Suspend.Size;
                main.AddContainer(ShowWindow, 0);
                main.AddControl(HostForm);

                fl1.AddContainer(main);
            }
            else
            {
                fl1.AddControl(HostForm);
            }

            SecondarySizer = new TabControlHost(HostForm, PrimarySizer);
            SecondarySizer.BeginScope();

            BuildContent();

            SecondarySizer.EndScope();

            SelectCurrentPage();

            Pages = new IDisplayable[HostForm.TabCount];
            foreach (IDisplayable tab in SecondarySizer.Children.OfType<IDisplayable>()) Pages[tab.GetTabPage().TabIndex] = tab;

            base.ResetScale();
            base.HostForm().ResumeLayout(false);
        }

        protected virtual void OnShown(object sender, EventArgs o) => CreateExtraMenus();

        protected override void OnFormClosed(object sender, FormClosedEventArgs o)
        {
            base.OnFormClosed(sender, o);
            if (PrimarySizer != null) {
                try {
                    PrimarySizer.Reset();
                } catch (Exception e) {
                    ConsoleLog.Error(e);
                }
            }
        }

        protected virtual MemoryAccessor CreateHost() => new ProcessAttacher();

        /// <summary>名称にバージョン情報をつけて設定する</summary>
        public virtual void ApplyWindowTitle(string name)
        {
            Version v = Assembly.GetEntryAssembly()?.GetName().Version;
            base.HostForm().Text = string.Format(StringTable.GetString313(), name, v?.Major, v?.Minor, v?.Build);
        }

        protected virtual bool ValidateSettings()
        {
            if(PrimarySizer?.TryAttach() ?? false) return true;
            return CreateSettings?.Attach(GetTitle(), GetSubtitle()) ?? false;
        }

        public new void CreateExtraMenus()
        {
            ProcessAttacher config = CreateSettings;
            if (config != null && config.IsProcessRunning)
            {
                OnHostReady(config);
            }

            UpdateCaption(ValidateSettings());
        }

        protected void UpdateCaption(bool readable)
        {
            IsConfigLoaded = readable;
            StatusLabel.Text = string.Format(StringTable.GetString314(), GetSubtitle() ?? GetTitle(), IsConfigLoaded ? ErrorMessages.p() : ErrorMessages.W());
        }

        protected bool IsAvailable()
        {
            ProcessAttacher config = CreateSettings;
            return config.AttachToFoundWindow(GetTitle(), GetSubtitle());
        }

        protected virtual void OnHostAttached(ProcessAttacher config)
        {
            if (!IsConfigLoaded) UpdateCaption(true);
            if (!(DefaultSize is HotkeyFilter handler)) return;

            if (handler.GetModifiers() != 0) handler.Unregister();

            handler.SetModifiers(config.ThreadId);
            handler.SetSecondaryRegistered(config.Is32Bit);
            handler.Register();
        }

        protected virtual void OnHostReady(ProcessAttacher config)
        {
        }

        public bool IsDirty() => CreateSettings.EnsureRunning();

        public IDisplayable[] Pages { get; private set; }

        public IDisplayable CurrentPage => Pages[HostForm.SelectedIndex];

        public void ApplyCurrentPage(object sender, EventArgs o) => CurrentPage.TryApply();

        protected new virtual IEnumerable<U> DragEnabled() => Array.Empty<U>();

        /// <param name="level"><see cref="Z"/>の生成タイプを指定する</param>
        protected void SetupHotkeys(Level level = Level.Medium)
        {
            IEnumerable<U> enumerable = DragEnabled();
            if (enumerable == null) return;

            Entries = enumerable.ToArray();

            switch (level)
            {
                case Level.Medium:
                {
                    t owner = new t { Owner = base.HostForm() };
                    DefaultSize = new HotkeyRegistry(owner, true);
                    break;
                }
                case Level.High:
                {
                    HotkeyFilter handler = new HotkeyFilter(true);
                    base.HostForm().FormClosed += handler.A;
                    DefaultSize = handler;
                    break;
                }
                case Level.Critical:
                {
                    HotkeyFilter handler = new HotkeyFilter(false);
                    base.HostForm().FormClosed += handler.A;
                    DefaultSize = handler;
                    break;
                }
                case Level.Maximum:
                {
                    LowLevelKeyboardHook hook = new LowLevelKeyboardHook();
                    base.HostForm().FormClosed += hook.A;
                    DefaultSize = hook;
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
            if (DefaultSize is null) return;

            foreach (U entry in Entries)
            {
                if (entry.b() != default) DefaultSize.A(entry.B(), entry.b(), entry.C());
            }
        }

        /// <summary>自分自身が最前面かどうかを切り替える</summary>
        private void OnTopMostChanged(object sender, EventArgs o)
        {
            (base.IsRunning() ? base.HostForm().ParentForm : base.HostForm()).TopMost = (sender as CheckBox).Checked;
        }

        #region ページ切り換え

        private void SelectCurrentPage()
        {
            SelectPage(this.HostForm.SelectedTab);
        }

        protected void SelectPage(TabPage tab)
        {
            if (tab?.Tag is { } tag)
            {
                if (tag is PageAction option)
                {
                    // アクションを実行する前に依存先を処理したいので
                    handleTabPage(option);
                }
            }

            if (Pages != null && tab != null) OnPageSelected(Pages[tab.TabIndex]);
        }

        /// <summary><see cref="IDisplayable"/>が切り換わった時のイベント</summary>
        protected virtual void OnPageSelected(IDisplayable handler)
        {
        }

        protected static void RunGuarded(DialogBase target, Action action)
        {
            target.BeginScope();
            action();
            target.EndScope();
        }

        protected static PageAction CreateAction(IDisplayable target, Action action, PageAction depend = null)
        {
            target.Reset();
            PageAction r = new PageAction(target, action, depend);
            target.GetTabPage().Tag = r;
            return r;
        }

        private void handleTabPage(PageAction tPage)
        {
            // 依存先を先に呼んでおく
            // 依存先がnullか構築済み(Tagが消えている)の時なんもしない
            if (tPage.Dependency != null && tPage.Dependency.GetPage().GetTabPage().Tag != null) handleTabPage(tPage.Dependency);

            IDisplayable handler = tPage.GetPage();
            handler.BeginScope();

            try
            {
                Control.ControlCollection children = handler.GetTabPage().Controls;

                // scrollableかつ要素数１（Controlがアタッチされたフレームである）であれば中身を操作する
                if (children.Count == 1 && children[0] is PagePanel) children = children[0].Controls;

                HashSet<object> init = new HashSet<object>();
                foreach (object control in children) init.Add(control);

                tPage.GetCallback().Invoke();

                foreach (object c in children)
                {
                    if (!init.Contains(c)) WinFormsExtensions.ScaleControl((Control)c);
                }
            }
            catch (Exception e)
            {
                ConsoleLog.Error(e);
            }

            handler.GetTabPage().Tag = null;
            handler.EndScope();
        }

        #endregion

        #region 便利系

        public void Refresh()
        {
            base.SettingsBinding?.Save();
        }

        public static void AddButtons(IEnumerable<(string, Action)> buttons, int columns = 4)
        {
            DialogBase host = ControlBase.CurrentHost();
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
            LayoutContainer container = ControlBase.CurrentHost().GetContainer();
            PropertyGrid grid = new PropertyGrid
            {
                CommandsVisibleIfAvailable = true,
                PropertySort = PropertySort.Categorized,
                SelectedObject = base.SettingsBinding.GetBoundObject()
            };
            container.AddControl(grid);
            FlowLayout flow = new FlowLayout(AppResources.Horizontal);
            container.AddContainer(flow, 0);
            WinFormsExtensions.CreateButton(flow, ErrorMessages.I(), WinFormsExtensions.ToCheckedEventHandler(new Action(Refresh)), 0, StringTable.GetString12(), false);
        }

        protected void ShowSummary()
        {
            if (Entries == null || Entries.Length == 0) return;

            LayoutContainer container = ActivePage.GetContainer();
            if (!(container is Mapping.GridLayout))
            {
                Mapping.GridLayout grid = new Mapping.GridLayout(2, 0, 0);
                container.AddContainer(grid);
                container = grid;
            }

            foreach (U entry in Entries)
            {
                container.AddControl(new Label { Text = entry.a() }, 0, LabelAlignment.Expand);
                container.AddControl(new Label { Text = WinFormsExtensions.FormatKeyShared(entry.D()) }, 0, LabelAlignment.CenterVertical);
            }
        }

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
        public static TabPageDialog ActiveEditor => ControlBase.CurrentHost() as TabPageDialog;

        /// <summary>
        /// 容器としての<see cref="TabHostControl"/>
        /// </summary>
        public static TabHostControl ActiveDialog => ControlBase.CurrentHost() as TabHostControl;

        #endregion

        #region active

        /// <summary>active/unactive切り替えのためのメソッド</summary>
        public BusyScope CreateBusyScope()
        {
            return new BusyScope(this);
        }

        public class BusyScope : DisposableBase
        {
            private ConfigForm owner;

            public new ConfigForm IsDisposed => owner;

            public void SetOwner(ConfigForm o)
            {
                owner = o;
            }

            public BusyScope(ConfigForm pane)
            {
                SetOwner(pane);
                IsDisposed.SetBusy(true);
            }

            protected override void ReleaseResources(bool disposing)
            {
                IsDisposed.SetBusy(false);
            }
        }

        #endregion
    }
}
