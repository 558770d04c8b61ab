/*
 * Form base that sets a fixed title for attaching, creates its own host type, and puts a fixed
 * prefix before any name passed for the window title.
 */
using App.Controls;
using App.Controls2;
using Native;
using Resources;

namespace Mapping
{
    public abstract class DefaultFormBase : ConfigForm
    {
        public DefaultFormBase()
        {
            SetTitle(StringTable.GetString385());
        }

        protected override MemoryAccessor CreateHost() => new DolphinHost();
        public override void ApplyWindowTitle(string name) => base.ApplyWindowTitle(StringTable.GetString386() + name);
    }
}
