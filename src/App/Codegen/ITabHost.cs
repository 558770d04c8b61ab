/*
 * A dialog that holds a tab control, into which child pages put their tabs.
 */
namespace App.Codegen
{
    public interface ITabHost
    {
        System.Windows.Forms.TabControl TabControl();
    }
}
