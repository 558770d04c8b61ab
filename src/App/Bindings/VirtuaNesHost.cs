/*
 * Attaches to the emulator window, then reads six results from fixed addresses chosen by the
 * target's bitness. One is a MemoryBlock read with ReadMarshalled. The other five are handles
 * copied from a HandleSet struct whose field type follows the bitness: int for a 32-bit target,
 * IntPtr for a 64-bit one. Nothing is reset on a failed attach, so the properties keep the values
 * from the last successful call.
 */
using System;
using App.Codegen;
using Native;
using Resources;

namespace App.Bindings
{
    /// <summary>
    /// ゲームシステムの定義
    /// </summary>
    public class VirtuaNesHost : HostEmulator
    {
        #region メンバー変数
        public const string VirtuaNesWindowClass = "VirtuaNESwndclass";

        public const string VirtuaNesTitle = "VirtuaNES";

        private IntPtr _gameStartupPtr = IntPtr.Zero;
        private IntPtr _gameCheckData1Ptr = IntPtr.Zero;
        private IntPtr _gameDataStartupPtr = IntPtr.Zero;
        private IntPtr _gameCheckData2Ptr = IntPtr.Zero;
        private IntPtr _gameCheckData3Ptr = IntPtr.Zero;
        private MemoryBlock _gameDataPtr;
        #endregion

        #region プロパティ
        /// <summary>
        /// ゲーム起動アドレスを取得します。
        /// </summary>
        public IntPtr StartupAddress
        {
            get => _gameStartupPtr;
            private set => _gameStartupPtr = value;
        }
        /// <summary>
        /// ゲームチェックデータ1を取得します。
        /// </summary>
        public IntPtr CheckData1Address
        {
            get => _gameCheckData1Ptr;
            private set => _gameCheckData1Ptr = value;
        }
        /// <summary>
        /// ゲームデータ開始アドレスを取得します。
        /// </summary>
        public IntPtr DataStartAddress
        {
            get => _gameDataStartupPtr;
            private set => _gameDataStartupPtr = value;
        }
        /// <summary>
        /// ゲームチェックデータ2を取得します。
        /// </summary>
        public IntPtr CheckData2Address
        {
            get => _gameCheckData2Ptr;
            private set => _gameCheckData2Ptr = value;
        }
        /// <summary>
        /// ゲームチェックデータ3を取得します。
        /// </summary>
        public IntPtr CheckData3Address
        {
            get => _gameCheckData3Ptr;
            private set => _gameCheckData3Ptr = value;
        }
        /// <summary>
        /// ゲームデータを取得します。
        /// </summary>
        public MemoryBlock GameData
        {
            get => _gameDataPtr;
            private set => _gameDataPtr = value;
        }

        public override string EmulatorName
        {
            get => StringTable.GetString405();
        }
        #endregion

        #region メソッド

        /// <summary>
        /// ゲームハンドルを検索する。
        /// </summary>
        public override bool TryAttach()
        {
            if (base.Inner == null || !base.Inner.Attach(StringTable.GetString406(), null))
            {
                // Returns before any property is touched.
                return false;
            }
            // The ternary builds only the chosen address. The 64-bit one does not fit in 32 bits,
            // so creating that IntPtr requires this program to run as a 64-bit process; otherwise
            // the constructor throws OverflowException.
            GameData = base.Inner.ReadMarshalled<MemoryBlock>(new IntPtr(base.Inner.Is32Bit ? 7918317L : 5374915305L));
            if (base.Inner.Is32Bit)
            {
                // For a 32-bit target each int field is widened into an IntPtr.
                HandleSet<int> data = default(HandleSet<int>);
                base.Inner.ReadStruct<HandleSet<int>>(new IntPtr(7877316L), ref data);
                this.StartupAddress = new IntPtr(data.Handle1);
                this.CheckData1Address = new IntPtr(data.Handle2);
                this.DataStartAddress = new IntPtr(data.Handle3);
                this.CheckData2Address = new IntPtr(data.Handle4);
                this.CheckData3Address = new IntPtr(data.Handle5);
            }
            else
            {
                // For a 64-bit target the IntPtr fields are assigned as they are, in the same
                // order as the 32-bit branch.
                HandleSet<IntPtr> data = default(HandleSet<IntPtr>);
                base.Inner.ReadStruct<HandleSet<IntPtr>>(new IntPtr(5374841496L), ref data);
                this.StartupAddress = data.Handle1;
                this.CheckData1Address = data.Handle2;
                this.DataStartAddress = data.Handle3;
                this.CheckData2Address = data.Handle4;
                this.CheckData3Address = data.Handle5;
            }
            return true;
        }
        #endregion
    }
}
