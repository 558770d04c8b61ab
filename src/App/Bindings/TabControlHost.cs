/*
 * Wraps an existing tab control as the root dialog that tab page dialogs attach to through
 * ITabHost. When the control's handle is destroyed, Initialize runs, which clears this dialog's
 * value getter and initializes its children.
 */
using System;
using System.Windows.Forms;
using App.Codegen;
using App.Controls;
using Native;

namespace App.Bindings
{
    /// <summary>
    /// The root widget that hosts a tab control.
    /// </summary>
    public class TabControlHost : DialogBase, ITabHost
    {
        /// <summary>
        /// The tab control that holds all of the tabs.
        /// </summary>
        public TabControl? TabControl() => GetHostControl() as TabControl;

        public TabControlHost(TabControl tabControl, MemoryAccessor? accessor)
        {
            Accessor(accessor);
            SetHostControl(tabControl);
            tabControl.HandleDestroyed += TabControlHandleDestroyed;
        }

        private void TabControlHandleDestroyed(object? sender, EventArgs e)
        {
            Initialize();
        }
    }
}
