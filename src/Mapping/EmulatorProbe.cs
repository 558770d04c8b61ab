/*
 * Detects the running emulator. ValidateSettings builds each supported emulator type in turn from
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

        public RemoteMemoryWrapper<HostEmulator> IsRunning() => PrimarySizer as RemoteMemoryWrapper<HostEmulator>;

        protected override MemoryAccessor CreateHost() => new RemoteMemoryWrapper<HostEmulator>();

        /// <summary>
        /// Every title gets a fixed prefix from the string table.
        /// </summary>
        public override void ApplyWindowTitle(string o)
            => base.ApplyWindowTitle(StringTable.GetString379() + o);

        protected override bool ValidateSettings()
        {
            var f = IsRunning();
            // The argument array is built once from the original inner object, so every candidate
            // receives that value even after SetInner(null).
            var v = new object[] { f.Inner };
            foreach (var i in emulatorTypes)
            {
                var gL = System.Activator.CreateInstance(i, v)
                    as HostEmulator;
                if (gL != null)
                {
                    f.SetInner(gL);
                    if (gL.TryAttach())
                    {
                        SetTitle(gL.EmulatorName);
                        return true;
                    }
                    else f.SetInner(null);
                }
            }
            SetTitle(StringTable.GetString380());
            return false;
        }
    }
}
