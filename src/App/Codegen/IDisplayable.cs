/*
 * A page that a trainer window shows in a tab: a TabPageDialog or a TabHostControl.
 */
using System.Windows.Forms;
using Annotations;
using Native;

namespace App.Codegen
{
    public interface IDisplayable
    {
        TabPage GetTabPage();

        LayoutContainer GetContainer();

        void Reset();

        bool TryApply();

        DialogBase BeginScope();

        void EndScope();
    }
}
