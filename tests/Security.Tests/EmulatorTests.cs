using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Bindings;
using App.Controls;
using Lib.PInvoke;
using Mapping;
using Native;
using Resources;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Emulator hosts over stand-in emulators laid out as each host reads them, and the trainer
    /// windows that choose among them.
    /// </summary>
    public class EmulatorTests : IDisposable
    {
        const long Module = 0x400000;
        readonly List<StandInProcess> emulators = new List<StandInProcess>();
        readonly List<Form> forms = new List<Form>();

        /// <summary>
        /// These windows have empty content, so only the base class's attach and title behaviour is
        /// exercised.
        /// </summary>
        class Gba : EmulatorProbe { protected override void BuildContent() { } }

        class Nds : PluginFormBase { protected override void BuildContent() { } }

        class Gc : DefaultFormBase { protected override void BuildContent() { } }

        /// <summary>
        /// Overrides EmulatorName and exposes the protected module and guest bases that the host
        /// records on attach.
        /// </summary>
        class Ps2 : Pcsx2Host
        {
            public override string EmulatorName => "PS2";
            public IntPtr ModuleBase => _baseModuleAdr;
            public IntPtr Guest => _gameStartupAdr;
        }

        public void Dispose()
        {
            forms.ForEach(f => f.Dispose());
            emulators.ForEach(e => e.Exit());
        }

        StandInProcess Start(string cls, string title, bool is32 = false)
        {
            var emulator = StandInProcess.Start(cls, title, is32, Module);
            emulators.Add(emulator);
            return emulator;
        }

        static byte[] Pointer(long address) => BitConverter.GetBytes(address);

        /// <summary>A GBA or NDS emulator whose module points at its guest RAM, holding value.</summary>
        StandInProcess StartWithRam(VisualBoyAdvanceHost host, int value)
        {
            long ram = 0x7000000 + emulators.Count * 0x100000;
            return Start("wnd", host.WindowTitle).Map(Module + host.WorkRamPointer, Pointer(ram)).Map(ram, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Shows the trainer's form and pumps pending messages once, so work queued by showing the
        /// form has run before the assertions.
        /// </summary>
        T Open<T>(T trainer) where T : App.Controls2.ConfigForm
        {
            var form = trainer.Open();
            forms.Add(form);
            form.Show();
            Application.DoEvents();
            return trainer;
        }

        /// <summary>
        /// Finds the control whose Text is "e" and returns the text of the single Label among its
        /// siblings.
        /// </summary>
        static string Status(Form form) => DialogDriver.Descendants(form).First(c => c.Text == "e").Parent.Controls.OfType<Label>().Single().Text;

        [Fact]
        public void E1_the_probe_picks_the_running_gba_emulator_and_follows_a_switch()
        {
            StartWithRam(new VisualBoyAdvanceMHost(null), 77);
            var window = Open(new Gba());
            Assert.Equal("VisualBoyAdvance-M 2.1.4", window.GetTitle());
            Assert.Equal("#314 VisualBoyAdvance-M 2.1.4 p", Status(forms[0]));
            // window.Host is a wrapper, and Inner yields the concrete host so its WorkRamAddress
            // can be read through the wrapper.
            var host = (VisualBoyAdvanceHost)((RemoteMemoryWrapper<HostEmulator>)window.Host).Inner;
            Assert.Equal(77, window.Host.ReadAs<int>(host.WorkRamAddress));

            // After the first emulator exits and a No$gba one starts, Attach must switch to it.
            // Once that one exits too, the title and status change again.
            emulators[0].Exit();
            StartWithRam(new NoGbaDebuggerHost(null), 5);
            window.Attach();
            Assert.Equal("No$gba 2.8", window.GetTitle());
            emulators[1].Exit();
            window.Attach();
            Assert.Equal("#380", window.GetTitle());
            Assert.Equal("#314 #380 W", Status(forms[0]));
        }

        [Fact]
        public void E2_the_desmume_window_attaches_or_reports_none()
        {
            var none = Open(new Nds());
            // Opened with nothing running, the window shows its no-emulator title. A second
            // window, opened after DeSmuME starts, attaches and reads 9.
            Assert.Equal("aD#384", none.GetTitle());
            StartWithRam(new DeSmuMEHost(null), 9);
            var window = Open(new Nds());
            Assert.Equal("DeSmuME", window.GetTitle());
            var host = (DeSmuMEHost)((RemoteMemoryWrapper<HostEmulator>)window.Host).Inner;
            Assert.Equal(9, window.Host.ReadAs<int>(host.WorkRamAddress));
        }

        [Fact]
        public void E1_a_gba_window_with_no_emulator_is_not_attached_and_closes_quietly()
        {
            var window = Open(new Gba());
            Assert.False(window.Host.TryAttach());
            // Standard error is captured around Close, so closing an unattached window must write
            // nothing there. The finally block restores it even if Close throws.
            var stderr = Console.Error;
            var log = new System.IO.StringWriter();
            Console.SetError(log);
            try { forms[0].Close(); }
            finally { Console.SetError(stderr); }
            Assert.Equal("", log.ToString());
        }

        [Fact]
        public void E3_the_dolphin_window_reads_big_endian_and_notices_the_attach()
        {
            // The bytes 00 00 01 02 at 0x80000000, read big-endian as an int, give 0x0102.
            Start(StringTable.GetString385(), "Dolphin").Map(0x80000000, new byte[] { 0, 0, 1, 2 });
            var window = new Gc();
            ProcessAttacher attached = null;
            ((DolphinHost)window.Host).Attached += p => attached = p;
            Open(window);
            Assert.Same(((DolphinHost)window.Host).GetProcess(), attached);
            Assert.Equal(0x0102, window.Host.ReadAs<int>((IntPtr)0x80000000));
            // Reading two of three shorts leaves the third as it was.
            var shorts = new short[] { 9, 9, 0x0304 };
            // A count of 2 reads two big-endian shorts from 00 00 01 02, which gives 0x0000 and
            // 0x0102.
            window.Host.ReadArray((IntPtr)0x80000000, shorts, 2);
            Assert.Equal(new short[] { 0, 0x0102, 0x0304 }, shorts);
        }

        [Fact]
        public void E4_nestopia_follows_its_state_table_to_the_entry_of_536()
        {
            // Builds the data the host walks. The table holds 5 at offset 0, 536 at 12 and the
            // pointer 0x40000 at 16. The head holds a pointer to the table at offset 4 and the
            // value 2 at offset 12.
            var table = new byte[0x30];
            BitConverter.GetBytes(5).CopyTo(table, 0);
            BitConverter.GetBytes(536).CopyTo(table, 12);
            Pointer(0x40000).CopyTo(table, 16);
            var head = new byte[0x20];
            Pointer(0x30000).CopyTo(head, 4);
            Pointer(2).CopyTo(head, 12);
            var stage = new byte[0x60];
            for (int i = 0; i < 4; i++) BitConverter.GetBytes(i + 1).CopyTo(stage, 4 + 4 * i);
            Pointer(0x80000).CopyTo(stage, 80);
            // Module + 1774388 points to 0x10000, which points to the head at 0x20000. The table
            // pointer leads through 0x40000 and 0x50000 to 0x60000. The stage is reached through
            // the pointer stored at 0x60030 + 297576.
            var emulator = Start(StringTable.GetString407(), "NES").Map(Module + 1774388, Pointer(0x10000)).Map(0x10000, Pointer(0x20000))
                .Map(0x20000, head).Map(0x30000, table).Map(0x40000, Pointer(0x50000)).Map(0x50000, Pointer(0x60000))
                .Map(0x60030 + 297576, Pointer(0x70000)).Map(0x70000, stage);
            var host = new NestopiaHost();
            Assert.True(host.TryAttach());
            // BaseAddress is the pointer at stage offset 80. ScratchBuffer is the four ints 1 to 4
            // at stage offsets 4 to 16.
            Assert.Equal((IntPtr)0x60060, host.StartupAddress);
            Assert.Equal((IntPtr)0x80000, host.BaseAddress);
            Assert.Equal(new uint[] { 1, 2, 3, 4 }, host.ScratchBuffer);

            emulator.Exit();
            // Once the emulator exits, attach fails and StartupAddress goes back to zero.
            Assert.False(host.TryAttach());
            Assert.Equal(IntPtr.Zero, host.StartupAddress);
            // The restarted emulator has 5000 in place of 2 in the head and no table mapped, and
            // attaching throws instead of returning false.
            Pointer(5000).CopyTo(head, 12);
            Start(StringTable.GetString407(), "NES").Map(Module + 1774388, Pointer(0x10000)).Map(0x10000, Pointer(0x20000)).Map(0x20000, head);
            Assert.Throws<InvalidOperationException>(() => host.TryAttach());
        }

        [Fact]
        public void E5_pcsx2_records_its_module_and_guest_memory_bases()
        {
            var host = new Ps2();
            Assert.False(host.TryAttach());
            Start(StringTable.GetString408(), StringTable.GetString409());
            Assert.True(host.TryAttach());
            Assert.Equal((IntPtr)(Module + 0x828000), host.ModuleBase);
            Assert.Equal((IntPtr)0x20000000, host.Guest);
        }

        [Fact]
        public void E6_ppsspp_reports_a_window_title_its_pattern_does_not_know()
        {
            var host = new PpssppHost();
            Assert.False(host.TryAttach());
            Start(StringTable.GetString410(), "PPSSPP v1.4");
            // A title the host's pattern does not match makes TryAttach throw, with the title
            // appended to a fixed message.
            var e = Assert.Throws<ApplicationException>(() => host.TryAttach());
            Assert.Equal(StringTable.GetString413() + "PPSSPP v1.4", e.Message);
        }

        [Fact]
        public void E7_virtuanes_reads_its_state_pointers_and_memory_block()
        {
            var handles = new byte[20];
            for (int i = 0; i < 5; i++) BitConverter.GetBytes(0x1000 * (i + 1)).CopyTo(handles, 4 * i);
            var block = new byte[0x800];
            block[0] = 0xAB;
            Start(StringTable.GetString406(), "VirtuaNES", true).Map(7877316, handles).Map(7918317, block);
            var host = new VirtuaNesHost();
            Assert.True(host.TryAttach());
            Assert.Equal(new[] { 0x1000, 0x2000, 0x3000, 0x4000, 0x5000 }, new[] { host.StartupAddress, host.CheckData1Address, host.DataStartAddress, host.CheckData2Address, host.CheckData3Address }.Select(p => (int)p));
            Assert.Equal(0xAB, host.GameData.Data[0]);
        }
    }
}
