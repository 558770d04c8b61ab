/*
 * Helpers over a set of filter fields. They render the fields into a panel, copy each control's
 * current value into its filter with InitializeAll, and collect the filters with ToValueArray.
 * Calling InitializeAll before ToValueArray gives filters that match what is on screen.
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
    public static FilterRule[] ToValueArray(this IEnumerable<IStateMachine> items) 
        => items.Select(item => item.Advance()).ToArray();
    public static void RenderWithEnterKey(this IEnumerable<IStateMachine> items, LayoutContainer panel, EventHandler onFilter = null) 
    {
        foreach (IStateMachine item in items)
        {
            item.Apply(panel);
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

        public static void InitializeAll(this IEnumerable<IStateMachine> items)
        {
            foreach (IStateMachine item in items)
            {
                item.Reset();
            }
        }
}
