/*
 * Runs a callback once, after a quiet interval, as a debounce. The constructor never starts the
 * timer, so nothing fires until the first Restart. Each Restart begins the full interval again,
 * and the Elapsed handler runs on a pool thread and hands the callback to ActionInvoker for
 * marshaling.
 */
using System;
using System.ComponentModel;
using System.Timers;

namespace Utilities
{
    public class OneShotTimer
    {
        /// <summary>タイマー本体</summary>
        private readonly Timer timer;

        /// <summary>タイマーが発火した時、実行する処理本体</summary>
        private readonly Action callback;

        /// <summary>デリゲート起動制御</summary>
        private readonly ISynchronizeInvoke? invoker;

        public Timer GetTimer()
            => timer;

        public Action GetCallback() => callback;

        /// <summary>デリゲート起動制御</summary>
        public ISynchronizeInvoke? Invoker => invoker;

        public OneShotTimer(long interval, Action callback, ISynchronizeInvoke? invoker = null)
        {
            this.callback = callback;
            this.invoker = invoker;
            // With AutoReset off, each Start produces at most one Elapsed.
            timer = new Timer(interval) { AutoReset = false };
            timer.Elapsed += (sender, e) =>
            {
                timer.Stop();
                ActionInvoker.InvokeOn(GetCallback(), Invoker);
            };
        }

        /// <summary>タイマーをリセット</summary>
        public void Restart()
        {
            Timer current = GetTimer();
            current.Stop();
            current.Start();
        }
    }
}
