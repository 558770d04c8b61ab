/*
 * Attaches to the emulator window, matches its title text against a pattern, and picks a fixed
 * start address from capture group 1 and the target's bitness. The base address is derived from
 * that start. Both results are kept in StartupAddress and BaseAddress.
 */
using System;
using System.Text.RegularExpressions;
using Native;
using Resources;

namespace App.Bindings
{
    /// <summary>
    /// ゲームシステムの定義
    /// </summary>
    public class PpssppHost : HostEmulator
    {
        #region メンバー変数
        public const string PpssppWindowClass = "PPSSPPWnd";
        private IntPtr _gameStartupPtr = IntPtr.Zero;
        private IntPtr _gameBaseAdr = IntPtr.Zero;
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
        /// ゲームベースアドレスを取得します。
        /// </summary>
        public IntPtr BaseAddress
        {
            get => _gameBaseAdr;
            private set => _gameBaseAdr = value;
        }

        /// <exclude />
        public override string EmulatorName
        {
            get => StringTable.GetString410();
        }

        #endregion

        #region メソッド
        /// <exclude />
        /// <summary>
        /// ゲームハンドルを検索する。
        /// </summary>
        public override bool TryAttach()
        {
            if (base.Inner == null)
            {
                return false;
            }
            bool ret = base.Inner.Attach(StringTable.GetString410(), null);
            // StartupAddress is reset even when the attach fails, but BaseAddress keeps its previous value
            // in that case.
            StartupAddress = IntPtr.Zero;
            if (ret)
            {
                string longPath = base.Inner.WindowText;
                Match m = Regex.Match(longPath, StringTable.GetString411());
                // If the pattern does not match, StartupAddress stays zero and the check below throws.
                if (m.Success)
                {
                    if (base.Inner.Is32Bit)
                    {
                        if (m.Groups[1].Value == StringTable.GetString412())
                        {
                            StartupAddress = new IntPtr(11878408);
                        }
                        else
                        {
                            StartupAddress = IntPtr.Zero;
                        }
                    }
                    else
                    {
                        if (m.Groups[1].Value == StringTable.GetString412())
                        {
                            StartupAddress = new IntPtr(14454704);
                        }
                        else
                        {
                            StartupAddress = IntPtr.Zero;
                        }
                    }
                }
                // The exception is raised only after a successful attach, and its message ends
                // with the full window text. A failed attach returns false instead of throwing.
                if (StartupAddress == IntPtr.Zero)
                {
                    throw new ApplicationException(StringTable.GetString413() + longPath);
                }
                // The offset is 0x8800000. For example, 11878408 + 142606336 gives a base of
                // 154484744.
                BaseAddress = StartupAddress + 142606336;
            }
            return ret;
        }
        #endregion
    }
}
