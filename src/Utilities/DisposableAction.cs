/*
 * Turns an Action into an IDisposable so that leaving a using block runs it. Nothing guards
 * against repeats: every Dispose call runs the action again.
 */
using System;

namespace Utilities
{
    /// <summary>using文などで暗黙的に処理を終了させる目的で使うデリゲートを呼び出すクラス</summary>
    public sealed class DisposableAction : IDisposable
    {
        /// <summary>using文を抜けたときに実行される処理</summary>
        private readonly Action onDispose;

        public Action GetOnDispose() => onDispose;

        public DisposableAction(Action onDispose)
        {
            this.onDispose = onDispose; // using文を抜けた(Dispose())ときに実行する処理を設定
        }

        /// <summary>using文が終了したときに実行される暗黙的メソッド</summary>
        /// <remarks>ここでは処理を終了するとき専用の処理を記入</remarks>
        public void Dispose() => GetOnDispose()();
    }
}
