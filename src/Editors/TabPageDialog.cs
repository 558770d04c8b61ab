/*
 * Creates its host control as a tab page inside the parent's tab control, then lays the page out
 * through LayoutPanelBase.ArrangeLayout. The constructor stores options through the flag setters.
 * The value setters are declared again to return TabPageDialog so that calls chain.
 */
using System;
using System.Windows.Forms;
using Annotations;
using App.Bindings;
using App.Codegen;
using App.Controls2;
using Native;
using Resources;

namespace Editors
{
    /// <summary>
    /// A dialog shown as a page of the parent's tab control.
    /// </summary>
    public class TabPageDialog : LayoutPanelBase, IDisplayable
    {
        public TabPage? GetTabPage()
        {
            return GetHostControl() as TabPage;
        }

        public TabPageDialog()
        {
        }

        public TabPageDialog(string key, string text, int columnCount = 1, bool autoScroll = false, bool hasHeader = false, bool hasFooter = true, bool hasSidebar = false, bool useGrid = true)
        {
            Caption(key);
            DefaultText(text);
            SetColumnCount(columnCount);
            // SetAutoScroll and SetHasHeader set autoScroll and hasHeader here.
            SetAutoScroll(autoScroll);
            SetHasHeader(hasHeader);
            SetHasFooter(hasFooter);
            SetHasSidebar(hasSidebar);
            SetUseGrid(useGrid);
        }

        protected override void CreateControl()
        {
            // The parent must host a tab control.
            if (GetParent() is ITabHost host)
            {
                // AutoScroll comes from GetAutoScroll(), which is the autoScroll flag, and the
                // page takes the tab control's size.
                PageTab page = new(LayoutDirection.Vertical)
                {
                    Text = DefaultText(),
                    AutoScroll = GetAutoScroll(),
                    Size = host.TabControl().Size,
                };

                // The page becomes the host control before layout, and it joins the tab control
                // only after it has been filled.
                SetHostControl(page);
                ArrangeLayout(page.GetPage());
                host.TabControl().Controls.Add(page);
                return;
            }

            throw new Exception(string.Format(StringTable.GetString450(), GetParent()));
        }

        /// <summary>
        /// Sets a fixed getter through DialogBase's WithValue; it does not set the cache.
        /// </summary>
        public new TabPageDialog WithValue(object value)
        {
            base.WithValue(value);
            return this;
        }

        public new TabPageDialog WithTypedFactory<T>(Func<T> getter) where T : class
        {
            base.WithTypedFactory(getter);
            return this;
        }

        public new TabPageDialog WithFactoryAndType(Func<object?> getter, Type type)
        {
            base.WithFactoryAndType(getter, type);
            return this;
        }
    }
}
