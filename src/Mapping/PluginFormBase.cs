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
        public new HostContainer<MemoryMappedProcess> IsRunning => PrimarySizer as HostContainer<MemoryMappedProcess>;
        protected override MemoryAccessor CreateHost() => new HostContainer<MemoryMappedProcess>();
        public override void ApplyWindowTitle(string name) => base.ApplyWindowTitle(StringTable.GetString383() + name);

        private static readonly Type[] hostTypes = { typeof(DeSmuMEHost) };
        
        protected override bool ValidateSettings()
        {
            HostContainer<MemoryMappedProcess> host = IsRunning;
            object[] args = { host.Inner };

            foreach (Type type in hostTypes)
            {
                if (Activator.CreateInstance(type, args) is MemoryMappedProcess process)
                {
                    host.SetInner(process);
                    if (process.IsReadOnly)
                    {
                        SetTitle(process.EmulatorName);
                        return true;
                    }
                    host.SetInner((MemoryMappedProcess)null);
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
