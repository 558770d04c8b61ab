/*
 * Runs an action directly, or through ISynchronizeInvoke when the invoker reports that the caller
 * is on the wrong thread.
 */
using System;
using System.ComponentModel;

namespace Utilities
{
    internal static class ActionInvoker
    {
        public static void InvokeOn(Action action, ISynchronizeInvoke? invoker)
        {
            // 未指定であれば
            if (invoker == null)
            {
                action(); // 完全に自己責任で安っぽく実行して抜ける
                return;
            }

            // 実 行 権 限 な し
            if (invoker.InvokeRequired)
            {
                // Invoke blocks until the action has finished on the invoker's thread.
                invoker.Invoke(action, null);
                return;
            }

            // 実 行 権 限 あ り
            action();
        }
    }
}
