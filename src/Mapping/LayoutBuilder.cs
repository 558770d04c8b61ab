/*
 * Builds settings pages of checkbox items. AddItems registers each NamedItem with the ItemManager,
 * gives every non-required item a ButtonCheckBox, and recurses into a DataItem's children depth
 * first. By default it puts everything into a new GridLayout with the given column count, added
 * to the container. With columns = 0, items go straight into the given container; AddSeparator
 * and AddItem use this to place single items.
 */
using System.Windows.Forms;
using Annotations;
using App.Bindings;
using App.Codegen;
using App.Controls;
using App.Controls2;
using Native;

namespace Mapping
{
    /// <summary>
    /// 欲しいデータを詰める。
    /// </summary>
    public abstract class LayoutBuilder : ConfigForm
    {
        /// <summary>
        /// Returns null when the host is not an ItemManager.
        /// </summary>
        public ItemManager GetItemManager() => Host as ItemManager;
        protected override MemoryAccessor CreateHost() => new ItemManager();

        public void AddItems(NamedItem[] items, int columns = 4,
            LayoutContainer parentSizer = null)
        {
            // Without a parent container, the current host's container is used.
            if (parentSizer == null) parentSizer = ControlBase.CurrentHost().GetContainer();
            var target = parentSizer;
            if (columns != 0)
            {
                LayoutContainer sizer = new GridLayout(columns, 10, 10);
                sizer.Padding = new Padding(10);
                target = sizer;
                parentSizer.AddContainer(target, 0);
            }
            foreach (var item in items)
                AddEntry(item);

            void AddEntry(NamedItem item)
            {
                GetItemManager().AddItem(item);
                // Required items get no checkbox, but they are still registered with the manager
                // above.
                if (!item.GetIsRequired())
                {
                    var checkBox = new ButtonCheckBox
                    {
                        Text = item.GetCaption(),
                        Tag = item.Name,
                        Margin = Padding.Empty
                    };
                    // Each click is routed to the manager's OnCheckChanged.
                    checkBox.Click += GetItemManager().OnCheckChanged;
                    if (!string.IsNullOrEmpty(item.GetHint()))
                        WinFormsExtensions.SetTooltip(checkBox, item.GetHint());
                    target.AddControl(checkBox);
                    // The item keeps a reference to its checkbox.
                    item.SetCheckBox(checkBox);
                }
                // Only DataItem nodes have children. The foreach casts each child to LinkedItem,
                // so a child of any other type throws InvalidCastException.
                if (!(item is DataItem dataItem) || dataItem.Children == null) return;
                foreach (LinkedItem child in dataItem.Children)
                    AddEntry(child);
            }
        }

        public void AddSeparator(DialogBase page, NamedItem item)
        {
            LayoutContainer container = page.GetContainer();
            // A light-grey label 2 pixels high acts as a divider line above the item.
            var label = new System.Windows.Forms.Label
            {
                MinimumSize = new System.Drawing.Size(2, 2),
                MaximumSize = new System.Drawing.Size(200, 2),
                BackColor = System.Drawing.Color.LightGray
            };
            container.AddControl(label, 1, LabelAlignment.Expand | LabelAlignment.Center);
            AddItems(new NamedItem[] { item }, 0, container);
        }

        public void AddItem(LayoutContainer container, NamedItem item) => AddItems(new NamedItem[] { item }, 0, container);
    }
}
