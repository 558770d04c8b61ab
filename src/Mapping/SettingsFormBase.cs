/*
 * Form base that attaches through a WindowProcess host, sets a fixed title, and puts a fixed
 * prefix before any name passed for the window title.
 */
using App.Bindings;
using App.Controls;
using App.Controls2;
using Resources;

namespace Mapping
{
    public abstract class SettingsFormBase : ConfigForm
    {
        public SettingsFormBase()
        {
            SetTitle(StringTable.GetString381());
        }

        public override void ApplyWindowTitle(string name) => base.ApplyWindowTitle(StringTable.GetString382() + name);
        protected override MemoryAccessor CreateHost() => new WindowProcess();
    }
}
