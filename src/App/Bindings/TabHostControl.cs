/*
 * Builds a tab control and places it either as a page inside a parent that is itself a tab host or
 * directly in the parent's container. It can wrap the tabs with a header strip, a panel beside the
 * tabs and a bar of standard buttons. The boolean getter and setter pairs below are read only by
 * CreateControl, so they must be set before it runs. After layout, EndScope makes sure a tab is
 * selected and reports it through SelectedTabChanged. The TabControl's Selected event raises
 * SelectedTabChanged again on later changes.
 */
#nullable enable
using System;
using Annotations;
using App.Codegen;
using App.Controls2;
using Native;
using System.Windows.Forms;

namespace App.Bindings {
    public class TabHostControl : DialogBase, ITabHost, IDisplayable {
        public bool GetShowHeader() => showHeader;
        public void SetShowHeader(bool value) => showHeader = value;
        /// <summary>
        /// Read through GetShowHeader(); when true, CreateControl puts a horizontal header panel
        /// with padding 8 into the layout.
        /// </summary>
        private bool showHeader;
        public bool GetShowButtonBar() => showButtonBar;
        public void SetShowButtonBar(bool value) => showButtonBar = value;
        /// <summary>
        /// Starts true, but the five-argument constructor overwrites it with its buttonBar argument,
        /// whose default is false, so new TabHostControl("a", "b") has no button bar while the
        /// parameterless constructor keeps one.
        /// </summary>
        private bool showButtonBar = true;
        public bool GetShowSidePanel() => showSidePanel;
        public void SetShowSidePanel(bool value) => showSidePanel = value;
        /// <summary>
        /// When true, CreateControl puts the tab control next to SidePanel in a horizontal row
        /// instead of adding it on its own.
        /// </summary>
        private bool showSidePanel;
        public bool GetFileButtons() => fileButtons;
        public void SetFileButtons(bool value) => fileButtons = value;
        /// <summary>
        /// Passed together with valueButton as the two flags of AttachStandardButtons.
        /// </summary>
        private bool fileButtons;
        public bool GetValueButton() => valueButton;
        public void SetValueButton(bool value) => valueButton = value;
        private bool valueButton;
        public LayoutContainer HeaderPanel() => headerPanel;
        private void SetHeaderPanel(LayoutContainer value) => headerPanel = value;
        private LayoutContainer headerPanel;
        public LayoutContainer ButtonBar() => buttonBar;
        private void SetButtonBar(LayoutContainer value) => buttonBar = value;
        /// <summary>
        /// Created in CreateControl only if it is still null; it then receives the standard
        /// buttons.
        /// </summary>
        private LayoutContainer buttonBar;
        public LayoutContainer SidePanel() => sidePanel;
        private void SetSidePanel(LayoutContainer value) => sidePanel = value;
        private LayoutContainer sidePanel;
        public System.Windows.Forms.TabControl TabControl() => tabControl;
        private void SetTabControl(System.Windows.Forms.TabControl value) => tabControl = value;
        private System.Windows.Forms.TabControl? tabControl;
        /// <summary>
        /// Returns the host control only when it is a TabPage; when the bare tab control is the
        /// host, the result is null.
        /// </summary>
        public TabPage? GetTabPage() => base.GetHostControl() as TabPage;

        public event Action<TabPage>? SelectedTabChanged;

        public TabHostControl() { }
        public TabHostControl(string key, string text, bool header = false, bool buttonBar = false, bool u = false) {
            this.Caption(key);
            this.DefaultText(text);
            this.SetShowHeader(header);
            this.SetShowButtonBar(buttonBar);
        }

        protected override void CreateControl() {
            DialogBase parent = GetParent();

            this.SetTabControl(new System.Windows.Forms.TabControl());

            // Decides whether this host becomes a page of the parent's tab control or is added to
            // the parent's layout container.
            var inTabHost = parent is ITabHost;
            // The wrapping layout is built only when there is a header or a button bar;
            // otherwise the bare tab control is placed.
            if (GetShowHeader() || GetShowButtonBar()) {
                LayoutContainer layout = null;
                if (inTabHost) {
                    // The PageTab's vertical page holds the header, tabs and buttons together
                    // inside one tab of the parent.
                    var page = new PageTab(LayoutDirection.Vertical) { Text = DefaultText() };
                    SetHostControl(page);
                    layout = page.GetPage();
                    (parent as ITabHost)?.TabControl().Controls.Add(page);
                } else {
                    layout = new FlowLayout(LayoutDirection.Vertical);
                    parent.GetContainer().AddContainer(layout);
                    // Without a parent tab host, the tab control itself becomes the host control,
                    // even though it sits inside the new flow layout.
                    SetHostControl(TabControl());
                }

                if (GetShowHeader()) {
                    var header = new FlowLayout(LayoutDirection.Horizontal) {
                        Padding = new Padding(8)
                    };
                    this.SetHeaderPanel(header);

                    layout.AddContainer(HeaderPanel(), 0);
                }

                if (GetShowSidePanel()) {
                    var row = new FlowLayout(LayoutDirection.Horizontal);

                    this.SetSidePanel(new FlowLayout(LayoutDirection.Horizontal));

                    row.AddContainer(SidePanel(), 0);
                    row.AddControl(TabControl());

                    layout.AddContainer(row);
                } else {
                    layout.AddControl(TabControl());
                }

                if (GetShowButtonBar()) {
                    if (ButtonBar() == null) {
                        var bar = new FlowLayout(LayoutDirection.Horizontal);

                        bar.Padding = new Padding(8);

                        this.SetButtonBar(bar);
                    }

                    // The button bar and its buttons are attached after the tab control is already
                    // in layout.
                    layout.AddContainer(ButtonBar(), 0);
                    this.AttachStandardButtons(ButtonBar(), GetFileButtons(), GetValueButton());
                }
            } else if (inTabHost) {
                // Simple nested case: a plain TabPage sized like the new tab control, with the tab
                // control docked to fill it.
                TabPage tabPage = new TabPage {
                    Text = DefaultText(),
                    Size = TabControl().Size,
                };
                SetHostControl(tabPage);
                TabControl().Dock = DockStyle.Fill;
                tabPage.Controls.Add(TabControl());
                (parent as ITabHost).TabControl().Controls.Add(tabPage);
            } else {
                this.SetHostControl(TabControl());
                parent.GetContainer()?.AddControl(TabControl());
            }

            // Subscribed last, so that every later tab switch raises SelectedTabChanged again.
            TabControl().Selected += OnTabSelected;
        }

        public override void EndScope() {
            // A tab control that has pages but no selection gets its first page selected, so
            // listeners receive a page whenever any page exists.
            if (TabControl() != null && TabControl().SelectedTab == null && TabControl().TabCount > 0) {
                TabControl().SelectedTab = TabControl().TabPages[0];
            }

            NotifySelectedTab();

            base.EndScope();
        }

        private void OnTabSelected(object? sender, EventArgs e) {
            NotifySelectedTab();
        }

        private void NotifySelectedTab() {
            var tab = this.TabControl()?.SelectedTab;

            // No event is raised while the tab control has no selected tab.
            if (tab != null) {
                this.SelectedTabChanged?.Invoke(tab);
            }
        }
    }
}
