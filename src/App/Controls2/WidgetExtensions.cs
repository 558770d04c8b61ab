/*
 * Helpers over a set of filter fields. They render the fields into a panel, copy each control's
 * current value into its filter with UpdateFilters, and collect the filters with GetFilters.
 * Calling UpdateFilters before GetFilters gives filters that match what is on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Annotations;
using App.Bindings;

namespace App.Controls2;

public static class WidgetExtensions
{
    public static FilterRule[] GetFilters(this IEnumerable<IFilterField> items) 
        => items.Select(item => item.GetFilter()).ToArray();
    public static void RenderWithEnterKey(this IEnumerable<IFilterField> items, LayoutContainer panel, EventHandler onFilter = null) 
    {
        foreach (IFilterField item in items)
        {
            item.Render(panel);
            if (onFilter != null)
                if (item is TextField textField)
                    textField.GetTextBox().KeyDown += (object sender, KeyEventArgs e) =>
                    {
                        if (e.KeyCode == Keys.Return)
                        {
                            onFilter(sender, e);
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                    };
        }
    }

        public static void UpdateFilters(this IEnumerable<IFilterField> items)
        {
            foreach (IFilterField item in items)
            {
                item.UpdateFilter();
            }
        }
}
