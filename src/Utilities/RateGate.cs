/*
 * Throttles a callback. A call runs the callback only once the stored next-run time has passed,
 * then moves that time forward by the interval. Schedule replaces the interval, callback and
 * invoker on every call before trying, and the callback runs synchronously, on the invoker's
 * thread when required.
 */
using System;
using System.ComponentModel;

namespace Utilities
{
    /// <summary>間引きや連打防止に使うやつ</summary>
    public class RateGate
    {
        /// <summary>次回起動可能時間</summary>
        private long nextRunTicks = 0;

        public long GetNextRunTicks() => nextRunTicks;

        protected void SetNextRunTicks(long value) => nextRunTicks = value;

        /// <summary>起動間隔</summary>
        private long intervalTicks;
        public long GetIntervalTicks() => intervalTicks;
        public void SetIntervalTicks(long value) => intervalTicks = value;

        private Action callback;
        public Action GetCallback()
        {
            return callback;
        }

        public void SetCallback(Action value)
        {
            callback = value;
        }

        private ISynchronizeInvoke invoker;
        public ISynchronizeInvoke GetInvoker()
        {
            return invoker;
        }

        public void SetInvoker(ISynchronizeInvoke value)
        {
            invoker = value;
        }

        public RateGate() { }

        public RateGate(long interval, Action callback, ISynchronizeInvoke? invoker = null)
        {
            SetIntervalTicks(interval);
            SetCallback(callback);
            SetInvoker(invoker);
        }

        public bool Schedule(long interval, Action callback, ISynchronizeInvoke? invoker = null)
        {
            SetIntervalTicks(interval);
            SetCallback(callback);
            SetInvoker(invoker);
            return RunIfDue();
        }

        /// <summary>まだ実行できなかったら何もせず false を返す</summary>
        public bool RunIfDue()
        {
            // Ticks / 10000 converts 100-ns ticks to milliseconds, so the interval and next-run
            // values are milliseconds despite their names.
            long now = DateTime.Now.Ticks / 10000;
            // Zero means the gate has never run, so the first call always passes. With interval
            // 500 and a run at 1000 ms, a call at 1200 returns false and a call at 1500 runs.
            if (GetNextRunTicks() != 0 && now < GetNextRunTicks())
            {
                return false;
            }

            // The next slot is reserved before the callback runs, so a callback that throws still
            // leaves the gate closed.
            SetNextRunTicks(now + GetIntervalTicks());

            ActionInvoker.InvokeOn(GetCallback(), GetInvoker());

            return true;
        }
    }
}
