/*
 * The window that receives ConfigForm's registered hotkeys (WM_HOTKEY) for HotkeyRegistry.
 * TODO(step 4): written by the hotkey work.
 */
using System.Windows.Forms;

namespace App.Controls2
{
    public class t : Form
    {
    }
}
