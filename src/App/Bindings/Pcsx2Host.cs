/*
 * Attaches by a window class string and a title string, then records two addresses for subclasses:
 * the module base plus 0x828000 and a fixed 0x20000000. Both stay unchanged when the attach fails.
 */
namespace App.Bindings
{
    using System;
    using Native;
    using Resources;

    /// <summary>
    /// ゲームシステムの定義
    /// </summary>
    public abstract class Pcsx2Host : HostEmulator
    {
        #region メンバー変数
        public const string WxWindowClass = "wxWindowNR";

        public const string Pcsx2Title = "PCSX2  1.4.0";
        private readonly IntPtr _baseMemoryAllocAdr = new IntPtr(0x20000000);
        protected IntPtr _baseModuleAdr = IntPtr.Zero;
        protected IntPtr _gameStartupAdr = IntPtr.Zero;
        #endregion

        #region メソッド
        /// <exclude />
        public override bool TryAttach()
        {
            if (Inner == null || !Inner.Attach(StringTable.GetString408(), StringTable.GetString409()))
            {
                return false;
            }
            // For example, a module base of 0x400000 gives 0xC28000.
            _baseModuleAdr = this.Inner.ModuleHandle + 0x828000;
            _gameStartupAdr = _baseMemoryAllocAdr;
            return true;
        }
        #endregion
    }
}
