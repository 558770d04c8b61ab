/*
 * Detects the running emulator. TryAttach builds each supported emulator type in turn from
 * the host's current inner object and keeps the first one whose TryAttach is true, titling the
 * window with its name. Each rejected candidate is cleared from the host again. If none qualifies,
 * a fallback title is set and validation fails.
 */
using App.Bindings;
using App.Controls;
using App.Controls2;
using Editors;
using Native;
using Resources;

namespace Mapping
{
    public abstract class EmulatorProbe : ConfigForm
    {
        public const string KnownEmulators =
            "VisualBoyAdvance 1.7.2, VisualBoyAdvance-M 2.1.4, No$gba 2.8";

        /// <summary>
        /// This order is the detection order; the first accepted type wins.
        /// </summary>
        private static readonly System.Type[] emulatorTypes = {
            typeof(VisualBoyAdvanceHost), typeof(VisualBoyAdvanceMHost), typeof(NoGbaDebuggerHost)
        };

        public RemoteMemoryWrapper<HostEmulator> GetEmulatorHost() => Host as RemoteMemoryWrapper<HostEmulator>;

        protected override MemoryAccessor CreateHost() => new RemoteMemoryWrapper<HostEmulator>();

        /// <summary>
        /// Every title gets a fixed prefix from the string table.
        /// </summary>
        public override void ApplyWindowTitle(string name)
            => base.ApplyWindowTitle(StringTable.GetString379() + name);

        protected override bool TryAttach()
        {
            var host = GetEmulatorHost();
            // The argument array is built once from the original inner object, so every candidate
            // receives that value even after SetInner(null).
            var args = new object[] { host.Inner };
            foreach (var type in emulatorTypes)
            {
                var emulator = System.Activator.CreateInstance(type, args)
                    as HostEmulator;
                if (emulator != null)
                {
                    host.SetInner(emulator);
                    if (emulator.TryAttach())
                    {
                        SetTitle(emulator.EmulatorName);
                        return true;
                    }
                    else host.SetInner(null);
                }
            }
            SetTitle(StringTable.GetString380());
            return false;
        }
    }
}
