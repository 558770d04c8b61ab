using System;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Text;
using Accessors;
using App.Controls;
using App.Controls2;
using Editors;
using Lib.PInvoke;
using Mapping;
using Native;
using Xunit;
using FieldVector = App.Controls.Vector3Accessor;

namespace Security.Tests
{
    /// <summary>
    /// The 0x60 size is the stride MoveForward and SetIndexedAddress use: one step from S lands at
    /// S + 0x60.
    /// </summary>
    [Size(0x60)]
    public class Hero : NativeObject
    {
        public static readonly ValueField<int> Health = new ValueField<int>(0, null, "Health");
        public static readonly FieldVector Position = new FieldVector(0x08);
        /// <summary>
        /// Three bits starting at bit 4 of the byte at 0x14, which holds 0xA5: (0xA5 &gt;&gt; 4)
        /// &amp; 7 = 2.
        /// </summary>
        public static readonly BitFieldAccessor<int> Mode = new BitFieldAccessor<int>(4, 3, 0x14);
        public static readonly EncodedStringAccessor Name = new EncodedStringAccessor(Encoding.ASCII, 16, 0x20);
        public static readonly UnicodeStringAccessor Title = new UnicodeStringAccessor(16, 0x40);
        /// <summary>
        /// Four ushort elements starting at offset 0x30.
        /// </summary>
        public static readonly NativeArray<ushort> Items = new NativeArray<ushort>(0x30, null, null, 4);
        /// <summary>
        /// Follows the pointer stored at 0x18, which holds Second, to the Sub structure there.
        /// </summary>
        public static readonly EntityStore<Sub> Link = new EntityStore<Sub>(0x18);
    }

    public class Sub : NativeObject
    {
        public static readonly ValueField<int> Level = new ValueField<int>(0);
    }

    /// <summary>
    /// A stand-in game laid out by hand: a hero structure at S (numbers, flags, a vector, a pointer
    /// to a second structure, an ASCII and a UTF-16 name, an array) and code in its main module.
    /// </summary>
    public class MemoryTests : IDisposable
    {
        const long S = 0x10000, Second = 0x20000, Module = 0x400000;
        /// <summary>
        /// Fresh GUIDs make the title and window class unique, so window lookups find only this
        /// test's process.
        /// </summary>
        readonly string title = "Game " + Guid.NewGuid(), cls = "Wnd " + Guid.NewGuid();
        readonly StandInProcess game;
        readonly ProcessAttacher attacher = new ProcessAttacher();
        readonly Hero hero;

        public MemoryTests()
        {
            // The third argument selects a 32-bit target: false here, and true for the restart in
            // the first test, where Is32Bit changes to match.
            game = StandInProcess.Start(cls, title, false, Module)
                .Map(S, Layout(w =>
                {
                    // Layout at S: int 100 at 0x00, float 1.5 at 0x04, vector (1,2,3) at 0x08,
                    // four flag bytes at 0x14 and an 8-byte pointer at 0x18.
                    w.Write(100); w.Write(1.5f); w.Write(1f); w.Write(2f); w.Write(3f);
                    w.Write((byte)0xA5); w.Write((byte)0x77); w.Write((byte)0xC0); w.Write((byte)0x03);
                    w.Write(Second);
                    // The ASCII name fills 0x20 to 0x2F, padded with zero bytes. The ushorts 1 to
                    // 4 follow at 0x30.
                    w.Write(Encoding.ASCII.GetBytes("Hero".PadRight(16, '\0')));
                    foreach (ushort u in new ushort[] { 1, 2, 3, 4 }) w.Write(u);
                    // Seeking leaves 0x38 to 0x3F zero. The UTF-16 title starts at 0x40: "Mage"
                    // plus four zero characters makes 16 bytes.
                    w.Seek(0x40, SeekOrigin.Begin);
                    w.Write(Encoding.Unicode.GetBytes("Mage\0\0\0\0"));
                }, 0x100))
                .Map(Second, Layout(w => { w.Write(7); w.Write(0); w.Write(0L); }, 0x20))
                .Map(Module, Layout(w => { w.Seek(0x10, SeekOrigin.Begin); w.Write(new byte[] { 0x89, 0x07 }); }, 0x100));
            // The second structure holds 7 at +0, 0 at +4 and a null pointer at +8. The module
            // region holds two original bytes at +0x10, which the patch test overwrites and
            // restores.
            Assert.True(attacher.Attach(cls, title));
            // The hero's address getter always yields S, so every Hero field resolves relative to
            // S.
            hero = new Hero { MemoryReader = attacher, AddressGetter = () => (IntPtr)S };
        }

        public void Dispose()
        {
            game.Exit();
            attacher.Reset();
        }

        static byte[] Layout(Action<BinaryWriter> write, int size)
        {
            var bytes = new byte[size];
            using var w = new BinaryWriter(new MemoryStream(bytes));
            write(w);
            return bytes;
        }

        byte Peek(long address) => attacher.ReadAs<byte>((IntPtr)address);

        [Fact] // B1
        public void AttachesByWindowReportsTargetAndNoticesItsExit()
        {
            // Each callback appends a letter, so the string records the order of attach and detach
            // events.
            var events = "";
            var other = new ProcessAttacher();
            other.AddAttached(p => events += "A");
            other.Detaching += p => events += "D";
            Assert.True(other.Attach(null, title));
            Assert.True(other.IsProcessRunning);
            Assert.Equal(game.ThreadId, other.ThreadId);
            Assert.False(other.Is32Bit);
            Assert.Equal((IntPtr)Module, other.ModuleHandle);
            Assert.Equal(title, other.WindowText);
            Assert.True(other.EnsureRunning());

            // Once the target has exited, EnsureRunning notices it and raises Detaching, which
            // appends "D".
            game.Exit();
            Assert.False(other.EnsureRunning());
            Assert.False(other.IsProcessRunning);
            Assert.Equal("AD", events);

            // The restarted target is 32-bit. Its first four bytes hold 0x12345678 in
            // little-endian order, and the FF bytes after them must be ignored.
            var again = StandInProcess.Start(cls, "restarted", true).Map(S, new byte[] { 0x78, 0x56, 0x34, 0x12, 0xFF, 0xFF, 0xFF, 0xFF });
            // Attaching by window class alone, with no title, finds the restarted window and
            // raises the attached callback a second time.
            Assert.True(other.Attach(cls, null));
            Assert.True(other.Is32Bit);
            Assert.Equal((IntPtr)0x12345678, other.ReadPointer((IntPtr)S)); // 4-byte pointers
            Assert.Equal("ADA", events);
            again.Exit();
        }

        [Fact]
        public void UnknownWindowAndExitedTargetFail()
        {
            var other = new ProcessAttacher();
            Assert.False(other.Attach(cls, "no such window"));
            Assert.False(other.IsProcessRunning);

            game.Exit();
            // Once the target has exited, reads return null and writes report false instead of
            // throwing.
            Assert.Null(attacher.ReadByteArray((IntPtr)S, 4));
            Assert.False(attacher.WriteAs<int>((IntPtr)S, 1));
        }

        [Fact] // B2
        public void ReadsAndWritesEveryKindOfValue()
        {
            var at = (IntPtr)S;
            Assert.Equal(100, attacher.ReadAs<int>(at));
            // The width argument sets how many bytes are read or written: 4 bytes reads 100, and a
            // 2-byte write of 250 reads back as 250.
            Assert.Equal(100L, attacher.ReadLong(at, 4));
            Assert.True(attacher.WriteLong(at, 250, 2));
            Assert.Equal(250UL, attacher.ReadULong(at, 2));
            Assert.Equal((IntPtr)Second, attacher.ReadPointer(at + 0x18));
            // The walk reads the pointer at S + 0x18, which is Second, then adds the last offset
            // without dereferencing it: Second + 4.
            Assert.Equal((IntPtr)(Second + 4), attacher.ResolvePointerPath(at, new[] { 0x18, 4 }));
            Assert.Equal(new Vector3(1, 2, 3), attacher.ReadMarshalled<Vector3>(at + 8));
            Assert.True(attacher.WriteMarshalled(at + 8, new Vector3(4, 5, 6)));
            Assert.Equal(new Vector3(4, 5, 6), attacher.ReadObject(at + 8, typeof(Vector3)));
            Assert.Equal(new ushort[] { 1, 2, 3, 4 }, attacher.ReadArray<ushort>(at + 0x30, 4));
            Assert.Equal("Hero", attacher.ReadString(at + 0x20, 16));
            Assert.Equal("Mage", attacher.ReadUnicodeString(at + 0x40, 8));
            Assert.True(attacher.WriteString(at + 0x20, "Knight", Encoding.UTF8));
            Assert.Equal("Knight", attacher.ReadUtf8String(at + 0x20, 16));
            Span<int> span = stackalloc int[2];
            Assert.True(attacher.ReadSpan(at, span));
            // The span covers two ints, so span[1] holds the raw bits of the float 1.5 stored at
            // +4.
            Assert.Equal(BitConverter.ToInt32(BitConverter.GetBytes(1.5f), 0), span[1]);
        }

        [Fact]
        public void UnmappedAddressesAndNullLinksFail()
        {
            var at = (IntPtr)S;
            Assert.Null(attacher.ReadByteArray((IntPtr)0x5000, 4));
            // The region is 0x100 bytes long, so four bytes from 0xFE overrun it, and the whole
            // read fails instead of returning two bytes.
            Assert.Null(attacher.ReadByteArray(at + 0xFE, 4)); // runs past the region's end
            Assert.False(attacher.WriteAs<int>((IntPtr)0x5000, 1));
            // A failed typed read gives the default value 0 rather than throwing.
            Assert.Equal(0, attacher.ReadAs<int>((IntPtr)0x5000));
            // The second structure's pointer at +8 is null: the walk stops there.
            Assert.Equal(IntPtr.Zero, attacher.ResolvePointerPath(at, new[] { 0x18, 8, 4 }));
        }

        delegate int Twice(int x);

        [Fact] // B3
        public void OwnMemoryAndVtableSlotDelegate()
        {
            var memory = KernelMemoryAccessor.Instance();
            Twice twice = x => 2 * x;
            // The table holds two pointer slots, and obj holds a single pointer to the table,
            // which is the layout of an object with a vtable.
            IntPtr table = Marshal.AllocHGlobal(16), obj = Marshal.AllocHGlobal(8);
            try
            {
                Assert.True(memory.WritePointer(obj, table));
                Assert.True(memory.WritePointer(table + IntPtr.Size, Marshal.GetFunctionPointerForDelegate(twice)));
                // ReadVirtualFunction reads the table pointer from obj, takes slot 1 at table +
                // IntPtr.Size and wraps it as a Twice delegate, so 21 maps to 42.
                Assert.Equal(42, memory.ReadVirtualFunction<Twice>(obj, 1)(21));
            }
            finally
            {
                Marshal.FreeHGlobal(table);
                Marshal.FreeHGlobal(obj);
                // Keeps the delegate alive until here, so its function pointer stays valid while
                // slot 1 is called.
                GC.KeepAlive(twice);
            }
        }

        [Fact] // B4
        public void BigEndianHostSwapsEachValue()
        {
            var dolphin = new DolphinHost();
            Assert.True(dolphin.GetProcess().Attach(cls, title));
            var at = (IntPtr)Second;
            Assert.True(dolphin.WriteAs<int>(at, 0x12345678));
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, attacher.ReadByteArray(at, 4));
            Assert.Equal(0x12345678, dolphin.ReadAs<int>(at));
            // A 2-byte read takes the first two bytes, 0x12 and 0x34, and swaps them into 0x1234.
            Assert.Equal(0x1234, dolphin.ReadLong(at, 2));
            // Each array element is swapped on its own: the ushort 0x0102 is stored as bytes 01
            // 02.
            Assert.True(dolphin.WriteArray(at, new ushort[] { 0x0102, 0x0304 }));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, attacher.ReadByteArray(at, 4));
            Assert.Equal(new ushort[] { 0x0102, 0x0304 }, dolphin.ReadArray<ushort>(at, 2));
            // Raw byte arrays are returned in memory order without any swap.
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, dolphin.ReadByteArray(at, 4));
        }

        [Fact] // B5
        public void NativeObjectFieldsMoveIndexCloneAndHex()
        {
            Assert.Equal(100, Hero.Health.Resolve(hero));
            Assert.True(Hero.Health.TryResolve(hero, 90));
            Assert.Equal(90, Hero.Health.Resolve(hero));
            Assert.Equal(new Vector3(1, 2, 3), Hero.Position.Resolve(hero));
            // Value 2 is bits 4 to 6 of 0xA5, as traced on the Mode field.
            Assert.Equal(2, Hero.Mode.Resolve(hero));
            Assert.Equal("Hero", Hero.Name.ReadString(hero));
            Assert.True(Hero.Title.WriteString(hero, "Sage"));
            Assert.Equal("Sage", Hero.Title.ReadString(hero));
            Assert.Equal(new ushort[] { 1, 2, 3, 4 }, Hero.Items.ReadElements(hero));
            Assert.Equal((ushort)3, Hero.Items.CreateElementView(2).Read(hero));
            var sub = Hero.Link.Resolve(hero);
            Assert.Equal(7, Sub.Level.Resolve(sub));
            Assert.Contains((IFieldMarker)Hero.Health, hero.GetFields());

            // The clone compares equal to the hero while both point at S.
            var copy = (Hero)hero.CloneAndRebase();
            Assert.True(copy == hero);
            copy.MoveForward();
            // MoveForward adds the 0x60 size from the Size attribute.
            Assert.Equal((IntPtr)(S + 0x60), copy.Address);
            // The address becomes base + index * 0x60: S - 0x60 + 0x60 = S.
            copy.SetIndexedAddress(1, (IntPtr)(S - 0x60));
            Assert.Equal(hero.Address, copy.Address);
            // Health was set to 90, which is 0x5A, so the little-endian dump starts with 5A000000.
            Assert.StartsWith("5A000000", hero.ReadHex());
        }

        [Fact] // B6
        public void FieldGroupGivesItsItemsThePointerPath()
        {
            var level = new ValueField<int>(0);
            var flag = new ValueField<int>(4);
            // ApplyOffsets gives both fields the group's path {0x18}, so they resolve through the
            // pointer at S + 0x18 into the structure at Second.
            new FieldGroup("sub", new[] { 0x18 }, new OffsetFieldBase[] { level, flag }).ApplyOffsets();
            Assert.Equal(7, level.Resolve(hero));
            Assert.True(flag.TryResolve(hero, 3));
            Assert.Equal(3, attacher.ReadAs<int>((IntPtr)(Second + 4)));
        }

        [Fact] // B7
        public void ProjectionsShowAndWriteBack()
        {
            // The offset projection adds 10 on read and subtracts 10 on write: 100 reads as 110,
            // and writing 50 stores 40.
            var plus = AccessorFactory.CreateOffset(Hero.Health, 10);
            Assert.Equal(110, plus.Resolve(hero));
            Assert.True(plus.TryResolve(hero, 50));
            Assert.Equal(40, Hero.Health.Resolve(hero));
            // The scaled projection multiplies on read: 40 * 2 = 80.
            Assert.Equal(80, AccessorFactory.CreateScaled(Hero.Health, 2).Resolve(hero));
            // The complement reads 100 - 40 = 60. Writing 75 stores 100 - 75 = 25.
            var complement = AccessorFactory.CreateComplement(Hero.Health, 100);
            Assert.Equal(60, complement.Resolve(hero));
            complement.TryResolve(hero, 75);
            Assert.Equal(25, Hero.Health.Resolve(hero));
        }

        [Fact] // B7
        public void ForwardedProjectionsOverAnArrayFieldFollowItsOffsets()
        {
            // Two ints at offset 0, reached through the pointer at 0x18, so element 0 is the 7 at
            // Second.
            var levels = new NativeArray<int>(0, new[] { 0x18 }, "levels", 2);
            var plus = ForwardingFactory.CreateOffset(levels, 10);
            // Reads 7 + 10 = 17, and writing 50 stores 40 at Second.
            Assert.Equal(17, plus.Resolve(hero));
            Assert.True(plus.TryResolve(hero, 50));
            Assert.Equal(40, attacher.ReadAs<int>((IntPtr)Second));
            var times = ForwardingFactory.CreateScaled(levels, 2);
            // Reads 40 * 2 = 80, and writing 30 stores 30 / 2 = 15.
            Assert.Equal(80, times.Resolve(hero));
            Assert.True(times.TryResolve(hero, 30));
            Assert.Equal(15, levels.GetElement(hero, 0));
            plus.Offsets = null; // now the hero's own Health
            // Both projections wrap the same array field, so clearing the offsets through one
            // affects the other. The scaled one now reads Health: 100 * 2 = 200.
            Assert.Equal(200, times.Resolve(hero));
            // Writing 20 through the offset projection stores 20 - 10 = 10 in Health.
            Assert.True(plus.TryResolve(hero, 20));
            Assert.Equal(10, Hero.Health.Resolve(hero));
        }

        [Fact] // B8
        public void PatchesReportTheirState()
        {
            // The code object sits at the module base, so the patch offset 0x10 points at the two
            // original bytes.
            var code = new NativeObject(attacher, (IntPtr)Module);
            // Arguments in order: the bytes written when enabled, the original bytes, and the
            // offset. The filter matches only while the enabled bytes are in place.
            var patch = new ByteArrayFilter("90 90", "89 07", 0x10);
            // Writes 999 to offset 0 when enabled and 100 when disabled.
            var godMode = new StructValueFilter<int>(999, 100);
            // The composite switches both parts together. Its value part writes 1 or 0 at offset 4
            // of the code region.
            var both = new CompositeFilter("all", patch, new StructValueFilter<int>(1, 0, 4));
            Assert.False(patch.MatchesFilter(code));
            Assert.True(patch.SetFilterEnabled(code, true));
            Assert.Equal(new byte[] { 0x90, 0x90 }, attacher.ReadByteArray((IntPtr)(Module + 0x10), 2));
            Assert.True(patch.MatchesFilter(code));
            Assert.True(patch.SetFilterEnabled(code, false));
            Assert.False(patch.MatchesFilter(code));
            Assert.Equal(0x89, Peek(Module + 0x10));

            Assert.True(godMode.SetFilterEnabled(hero, true));
            Assert.Equal(999, Hero.Health.Resolve(hero));
            Assert.True(godMode.MatchesFilter(hero));
            godMode.SetFilterEnabled(hero, false);
            Assert.Equal(100, Hero.Health.Resolve(hero));

            Assert.True(both.SetFilterEnabled(code, true));
            Assert.True(both.MatchesFilter(code));
            Assert.True(both.SetFilterEnabled(code, false));
            Assert.False(both.MatchesFilter(code));
        }

        [Fact]
        public void PendingPatchRestoresWhatWasThere()
        {
            // The configured off value is 0, but in pending mode disabling restores what was there
            // before the first enable. Enabling twice still restores 100, not 999.
            var filter = new StructValueFilter<int>(999, 0);
            filter.SetPending(true);
            filter.SetFilterEnabled(hero, true);
            filter.SetFilterEnabled(hero, true);
            filter.SetFilterEnabled(hero, false);
            Assert.Equal(100, Hero.Health.Resolve(hero));
        }

        [Fact] // B9
        public void AccessorsReadWriteAndReportPointers()
        {
            // Binds to the Health descriptor found by reflection on the Hero type and reads and
            // writes it on the hero the lambda returns.
            var generic = new GenericFieldAccessor<int>(() => hero, typeof(Hero).GetField("Health"));
            generic.Write(5);
            Assert.Equal(5, generic.Read());
            var pair = generic.Fetch();
            Assert.Equal((IntPtr)S, pair.GetAddress());
            // The base address is reported relative to the module: S - Module.
            Assert.Equal((IntPtr)(S - Module), pair.GetBaseAddress());

            var boxed = new ReferenceMethodAccessor(() => hero, Hero.Position);
            Assert.Equal(new Vector3(1, 2, 3), boxed.Read());
            // Reads and writes an int at the address the getter returns, which is S, so Health
            // becomes 6.
            var member = new ObjectMemberAccessor(attacher, () => (IntPtr)S, typeof(int));
            member.Write(6);
            Assert.Equal(6, member.Value);

            var model = new DataModel();
            // Reads and writes the model's value stored under key "k".
            var keyed = new IndirectPropertyAccessor<int>(() => model, "k");
            keyed.Write(3);
            Assert.Equal(3, model.GetValue("k"));
            // The wrapped delegate adds 1 on read, so the stored 3 reads as 4.
            var plain = ObjectDelegateAccessor.Create(new DelegateValueAccessor<int>(() => keyed.Read() + 1, v => keyed.Write(v)));
            Assert.Equal(4, plain.Read());
        }

        [Fact]
        public void OffsetAccessorsApplyTheirOffsets()
        {
            // Follows the pointer at S + 0x18 and applies offset 0, which reads the 7 at Second.
            var level = new TypedOffsetAccessor<int>(attacher, () => (IntPtr)S, 0, new[] { 0x18 });
            Assert.Equal(7, level.Read());
            Assert.Equal((IntPtr)Second, level.Fetch().GetAddress());
            // Offset 4 from S is the float 1.5.
            var speed = new OffsetMemberAccessor(attacher, () => (IntPtr)S, typeof(float), 4);
            Assert.Equal(1.5f, speed.Value);
        }

        [Fact]
        public void BitFieldsKeepNeighboursAndReachAcrossBytes()
        {
            Assert.True(Hero.Mode.TryResolve(hero, 5));
            // Writing 5 clears bits 4 to 6 of 0xA5 and sets them to 5: 0x85 | 0x50 = 0xD5. The
            // next byte, 0x77, is left untouched.
            Assert.Equal(0xD5, Peek(S + 0x14));
            Assert.Equal(0x77, Peek(S + 0x15));
            // One bit at bit 7 of 0xD5 reads 1. Clearing it leaves 0x55.
            var top = new BitFieldAccessor<byte>(7, 1, 0x14);
            Assert.Equal(1, (int)top.Resolve(hero));
            top.TryResolve(hero, 0);
            Assert.Equal(0x55, Peek(S + 0x14));
            // The ushort at 0x16 is built from bytes C0 and 03, which is 0x03C0. Four bits from
            // bit 6 cross the byte boundary: 0x03C0 >> 6 = 15. Clearing them zeroes the whole
            // ushort.
            var across = new BitFieldAccessor<ushort>(6, 4, 0x16);
            Assert.Equal(15, (int)across.Resolve(hero));
            across.TryResolve(hero, 0);
            Assert.Equal(0, attacher.ReadAs<ushort>((IntPtr)(S + 0x16)));
        }
    

        [Fact]
        public void PositionToolsSaveSwapUndoAndStepTheTargetsPosition()
        {
            var source = new Native.Vector3Accessor(() => Hero.Position.Resolve(hero), v => Hero.Position.TryResolve(hero, v));
            var tools = new PositionController(source, null, 1f, 2f);
            // With no restore point saved yet, a swap leaves the position at (1,2,3).
            tools.SwapWithRestorePoint();
            Assert.Equal(new Vector3(1, 2, 3), tools.GetPosition());
            tools.SaveRestorePoint();
            tools.SetPosition(new Vector3(4, 5, 6));
            tools.SwapWithRestorePoint();
            Assert.Equal(new Vector3(1, 2, 3), attacher.ReadMarshalled<Vector3>((IntPtr)(S + 8)));
            // Undoing the swap returns to the position held before it, (4,5,6).
            tools.UndoSwap();
            Assert.Equal(new Vector3(4, 5, 6), tools.GetPosition());
            // With this setup, StepUp raises Z by 1 each call (6 to 7 to 8) and StepDown lowers it
            // by 2 (8 to 6).
            tools.StepUp();
            Assert.Equal(new Vector3(4, 5, 7), attacher.ReadMarshalled<Vector3>((IntPtr)(S + 8)));
            tools.StepUp();
            Assert.Equal(new Vector3(4, 5, 8), attacher.ReadMarshalled<Vector3>((IntPtr)(S + 8)));
            tools.StepDown();
            Assert.Equal(new Vector3(4, 5, 6), attacher.ReadMarshalled<Vector3>((IntPtr)(S + 8)));
            // Returns to the restore point saved earlier, (1,2,3).
            tools.RestorePosition();
            Assert.Equal(new Vector3(1, 2, 3), tools.GetPosition());
        }
}
}
