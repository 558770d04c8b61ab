/*
 * Form base whose host is a wrapper around a swappable HostEmulator; attaching probes each listed
 * emulator type in turn and names the title after the one that attaches.
 */
using System;
using Accessors;
using App.Bindings;
using App.Controls;
using App.Controls2;
using Editors;
using Native;
using Resources;

namespace Mapping
{
    public abstract class PluginFormBase : ConfigForm
    {
        public RemoteMemoryWrapper<HostEmulator> EmulatorHost => Host as RemoteMemoryWrapper<HostEmulator>;
        protected override MemoryAccessor CreateHost() => new RemoteMemoryWrapper<HostEmulator>();
        public override void ApplyWindowTitle(string name) => base.ApplyWindowTitle(StringTable.GetString383() + name);

        private static readonly Type[] hostTypes = { typeof(DeSmuMEHost) };
        
        protected override bool TryAttach()
        {
            RemoteMemoryWrapper<HostEmulator> host = EmulatorHost;
            object[] args = { host.Inner };

            // Each type is built with the wrapper's current inner as its single constructor
            // argument; the first that attaches stays as inner and sets the title, and one that
            // fails is cleared back to null. When none attaches, the title gets a fixed message
            // and false is returned.
            foreach (Type type in hostTypes)
            {
                if (Activator.CreateInstance(type, args) is HostEmulator process)
                {
                    host.SetInner(process);
                    if (process.TryAttach())
                    {
                        SetTitle(process.EmulatorName);
                        return true;
                    }
                    host.SetInner(null);
                }
            }
            
            SetTitle(ErrorMessages.aD() + StringTable.GetString384());
            return false;
        }

        protected PluginFormBase()
        {
        }
    }
}
