/*
 * Finds the game's memory inside the attached emulator process by following a pointer chain from
 * the module base to a table of 12-byte entries, then scanning that table for the entry whose
 * first int equals 536. The matching entry yields three results kept on the instance: an address
 * (StartupAddress), a second pointer (BaseAddress) and four uints in ScratchBuffer. TryAttach must run
 * before these are read, and it clears them first, so a failed attach or a table with no match
 * leaves all of them zero.
 */
namespace App.Bindings
{
    using System;
    using Accessors;
    using App.Controls;
    using Native;
    using Resources;
    
    /// <summary>
    /// ゲームシステムの定義
    /// </summary>
    public class NestopiaHost : HostEmulator
    {
        #region メンバー変数

        public const string NestopiaTitle = "Nestopia";

        public const string NestopiaProcessName = "Nestopia";

        private IntPtr _gameStartupAdr = IntPtr.Zero;

        private IntPtr _gameBaseAdr = IntPtr.Zero;

        /// <summary>
        /// Always four elements; ReadSpan fills it from index 0, so the read overwrites the whole
        /// buffer.
        /// </summary>
        private readonly uint[] _scratchBuffer = new uint[4];
        #endregion

        #region プロパティ
        /// <exclude />
        /// <summary>
        /// ゲーム起動アドレスを取得します。
        /// </summary>
        public IntPtr StartupAddress
        {
            get => _gameStartupAdr;
            private set => _gameStartupAdr = value;
        }
        /// <exclude />
        /// <summary>
        /// ゲームベースアドレスを取得します。
        /// </summary>
        public IntPtr BaseAddress
        {
            get => _gameBaseAdr;
            private set => _gameBaseAdr = value;
        }

        public uint[] ScratchBuffer
        {
            get => _scratchBuffer;
        }

        public override string EmulatorName
        {
            get => StringTable.GetString407();
        }
        #endregion

        #region メソッド

        /// <summary>
        /// ゲームハンドルを検索する。
        /// </summary>
        public override bool TryAttach()
        {
            // Results are cleared before attaching, so values from an earlier process never
            // survive a failed or unmatched search.
            StartupAddress = IntPtr.Zero;
            BaseAddress = IntPtr.Zero;
            new Span<uint>(ScratchBuffer).Fill(0u);

            if (base.Inner == null || !base.Inner.Attach(StringTable.GetString407(), null))
            {
                return false;
            }
            
            IntPtr StartPtr = base.Inner.ReadPointer(base.Inner.ReadPointer(base.Inner.ModuleHandle + 1774388)) + 4;
            // The entry count sits 8 bytes past the table start; anything above 4096 throws
            // instead of scanning an implausible range.
            int Max = base.Inner.ReadPointer(StartPtr + 8).ToInt32();
            if (Max > 4096)
            {
                throw new InvalidOperationException(ErrorMessages.TooManyEntries());
            }
            IntPtr CurPtr = base.Inner.ReadPointer(StartPtr);

            // Entries are 12 bytes apart. If no entry matches, the loop just ends and the method
            // still returns true with all results zero.
            for (int i = 0; i < Max; i++)
            {
                if(ReadAs<int>(CurPtr) == 536)
                {
                    IntPtr add = base.Inner.ResolvePointerPath(CurPtr, new int[] { 4, 0, 0, 48 });
                    StartupAddress = add + 48;
                    // The two offsets add up to 297576 bytes past the resolved address; the
                    // pointer read there becomes the source for BaseAddress (at +80) and
                    // ScratchBuffer (at +4).
                    IntPtr StageOffset = base.Inner.ReadPointer(add + 2664 + 294912);
                    BaseAddress = base.Inner.ReadPointer(StageOffset + 80);
                    base.Inner.ReadSpan<uint>(StageOffset + 4, ScratchBuffer, 0);
                    break;
                }
                CurPtr += 12;
            }
            return true;
        }
        #endregion
    }
}
