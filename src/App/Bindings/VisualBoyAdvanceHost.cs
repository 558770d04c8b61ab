/*
 * Attaches to VisualBoyAdvance by its window title and finds the GBA's work RAM through the pointer
 * the emulator keeps in its module. The title and the pointer's place are this host's own constants:
 * the real emulator's are not in the code. VisualBoyAdvanceMHost and NoGbaDebuggerHost read the
 * same way with their own constants.
 */
namespace App.Bindings
{
    using System;
    using Native;

    public class VisualBoyAdvanceHost : HostEmulator
    {
        public VisualBoyAdvanceHost(HostEmulator previous) : base(previous)
        {
        }

        public override string EmulatorName => "VisualBoyAdvance 1.7.2";

        /// <summary>The emulator's window title (this host's own constant)</summary>
        public virtual string WindowTitle => "VisualBoyAdvance";

        /// <summary>Offset from the module base of the pointer to the work RAM (this host's own constant)</summary>
        public virtual int WorkRamPointer => 0x2A8E00;

        /// <summary>The work RAM's address in the emulator</summary>
        public IntPtr WorkRamAddress { get; private set; }

        public override bool TryAttach()
        {
            WorkRamAddress = IntPtr.Zero;
            if (base.Inner == null || !base.Inner.Attach(null, WindowTitle))
            {
                return false;
            }
            WorkRamAddress = base.Inner.ReadPointer(base.Inner.ModuleHandle + WorkRamPointer);
            return WorkRamAddress != IntPtr.Zero;
        }
    }

    public class VisualBoyAdvanceMHost : VisualBoyAdvanceHost
    {
        public VisualBoyAdvanceMHost(HostEmulator previous) : base(previous)
        {
        }

        public override string EmulatorName => "VisualBoyAdvance-M 2.1.4";

        public override string WindowTitle => "VisualBoyAdvance-M";

        public override int WorkRamPointer => 0x1F0A58;
    }

    public class NoGbaDebuggerHost : VisualBoyAdvanceHost
    {
        public NoGbaDebuggerHost(HostEmulator previous) : base(previous)
        {
        }

        public override string EmulatorName => "No$gba 2.8";

        public override string WindowTitle => "No$gba Debugger";

        public override int WorkRamPointer => 0x9E0B4;
    }

    public class DeSmuMEHost : VisualBoyAdvanceHost
    {
        public DeSmuMEHost(HostEmulator previous) : base(previous)
        {
        }

        public override string EmulatorName => "DeSmuME";

        public override string WindowTitle => "DeSmuME";

        /// <summary>Offset of the pointer to the NDS main RAM (this host's own constant)</summary>
        public override int WorkRamPointer => 0x5D4F40;
    }
}
