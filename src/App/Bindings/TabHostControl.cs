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
        public bool GetHostControl() => showHeader;
        public void IsCompact(bool q) => showHeader = q;
        /// <summary>
        /// Read through GetHostControl(); when true, CreateControl puts a horizontal header panel
        /// with padding 8 into the layout.
        /// </summary>
        private bool showHeader;
        public bool CurrentHost() => showButtonBar;
        public void SetIsCaching(bool q) => showButtonBar = q;
        /// <summary>
        /// Starts true, but the five-argument constructor overwrites it with its t argument, whose
        /// default is false, so new TabHostControl("a", "b") has no button bar while the
        /// parameterless constructor keeps one.
        /// </summary>
        private bool showButtonBar = true;
        public bool LayoutData() => showSidePanel;
        public void HasSidebar(bool q) => showSidePanel = q;
        /// <summary>
        /// When true, CreateControl puts the tab control next to FooterPanel in a horizontal row
        /// instead of adding it on its own.
        /// </summary>
        private bool showSidePanel;
        public bool IsCompact() => buttonOption1;
        public void HasTitle(bool q) => buttonOption1 = q;
        /// <summary>
        /// Passed together with buttonOption2 as the two flags of AttachStandardButtons.
        /// </summary>
        private bool buttonOption1;
        public bool GetIsCaching() => buttonOption2;
        public void HasBorder(bool q) => buttonOption2 = q;
        private bool buttonOption2;
        public LayoutContainer HeaderPanel() => headerPanel;
        private void SetHeaderPanel(LayoutContainer q) => headerPanel = q;
        private LayoutContainer headerPanel;
        public LayoutContainer SidebarPanel() => sidebarPanel;
        private void SetSidebarPanel(LayoutContainer q) => sidebarPanel = q;
        /// <summary>
        /// Created in CreateControl only if it is still null; it then receives the standard
        /// buttons.
        /// </summary>
        private LayoutContainer sidebarPanel;
        public LayoutContainer FooterPanel() => footerPanel;
        private void SetFooterPanel(LayoutContainer q) => footerPanel = q;
        private LayoutContainer footerPanel;
        public System.Windows.Forms.TabControl TabControl() => tabControl;
        private void SetTabControl(System.Windows.Forms.TabControl q) => tabControl = q;
        private System.Windows.Forms.TabControl? tabControl;
        /// <summary>
        /// Returns the host control only when it is a TabPage; when the bare tab control is the
        /// host, the result is null.
        /// </summary>
        public TabPage? GetTabPage() => base.GetHostControl() as TabPage;

        public event Action<TabPage>? SelectedTabChanged;

        public TabHostControl() { }
        public TabHostControl(string q, string r, bool s = false, bool t = false, bool u = false) {
            this.Caption(q);
            this.DefaultText(r);
            this.IsCompact(s);
            this.SetIsCaching(t);
        }

        protected override void CreateControl() {
            DialogBase q = GetParent();

            this.SetTabControl(new System.Windows.Forms.TabControl());

            // Decides whether this host becomes a page of the parent's tab control or is added to
            // the parent's layout container.
            var r = q is ITabHost;
            // The wrapping layout s is built only when there is a header or a button bar;
            // otherwise the bare tab control is placed.
            if (GetHostControl() || CurrentHost()) {
                LayoutContainer s = null;
                if (r) {
                    // The PageTab's vertical page holds the header, tabs and buttons together
                    // inside one tab of the parent.
                    var t = new PageTab(AppResources.Vertical) { Text = DefaultText() };
                    SetHostControl(t);
                    s = t.GetPage();
                    (q as ITabHost)?.TabControl().Controls.Add(t);
                } else {
                    s = new FlowLayout(AppResources.Vertical);
                    q.GetContainer().AddContainer(s);
                    // Without a parent tab host, the tab control itself becomes the host control,
                    // even though it sits inside the new flow s.
                    SetHostControl(TabControl());
                }

                if (GetHostControl()) {
                    var u = new FlowLayout(AppResources.Horizontal) {
                        Padding = new Padding(8)
                    };
                    this.SetHeaderPanel(u);

                    s.AddContainer(HeaderPanel(), 0);
                }

                if (LayoutData()) {
                    var u = new FlowLayout(AppResources.Horizontal);

                    this.SetFooterPanel(new FlowLayout(AppResources.Horizontal));

                    u.AddContainer(FooterPanel(), 0);
                    u.AddControl(TabControl());

                    s.AddContainer(u);
                } else {
                    s.AddControl(TabControl());
                }

                if (CurrentHost()) {
                    if (SidebarPanel() == null) {
                        var u = new FlowLayout(AppResources.Horizontal);

                        u.Padding = new Padding(8);

                        this.SetSidebarPanel(u);
                    }

                    // The sidebar and its buttons are attached after the tab control is already in
                    // s.
                    s.AddContainer(SidebarPanel(), 0);
                    this.AttachStandardButtons(SidebarPanel(), IsCompact(), GetIsCaching());
                }
            } else if (r) {
                // Simple nested case: a plain TabPage sized like the new tab control, with the tab
                // control docked to fill it.
                TabPage u = new TabPage {
                    Text = DefaultText(),
                    Size = TabControl().Size,
                };
                SetHostControl(u);
                TabControl().Dock = DockStyle.Fill;
                u.Controls.Add(TabControl());
                (q as ITabHost).TabControl().Controls.Add(u);
            } else {
                this.SetHostControl(TabControl());
                q.GetContainer()?.AddControl(TabControl());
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

        private void OnTabSelected(object? sender, EventArgs q) {
            NotifySelectedTab();
        }

        private void NotifySelectedTab() {
            var q = this.TabControl()?.SelectedTab;

            // No event is raised while the tab control has no selected tab.
            if (q != null) {
                this.SelectedTabChanged?.Invoke(q);
            }
        }
    }
}
