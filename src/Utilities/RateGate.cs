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
        private long nextRunMs = 0;

        public long GetNextRunMs() => nextRunMs;

        protected void SetNextRunMs(long value) => nextRunMs = value;

        /// <summary>起動間隔</summary>
        private long intervalMs;
        public long GetIntervalMs() => intervalMs;
        public void SetIntervalMs(long value) => intervalMs = value;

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
            SetIntervalMs(interval);
            SetCallback(callback);
            SetInvoker(invoker);
        }

        public bool Schedule(long interval, Action callback, ISynchronizeInvoke? invoker = null)
        {
            SetIntervalMs(interval);
            SetCallback(callback);
            SetInvoker(invoker);
            return RunIfDue();
        }

        /// <summary>まだ実行できなかったら何もせず false を返す</summary>
        public bool RunIfDue()
        {
            // Dividing by TicksPerMillisecond converts 100-ns ticks to milliseconds, so the
            // interval and next-run values are milliseconds.
            long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            // Zero means the gate has never run, so the first call always passes. With interval
            // 500 and a run at 1000 ms, a call at 1200 returns false and a call at 1500 runs.
            if (GetNextRunMs() != 0 && now < GetNextRunMs())
            {
                return false;
            }

            // The next slot is reserved before the callback runs, so a callback that throws still
            // leaves the gate closed.
            SetNextRunMs(now + GetIntervalMs());

            ActionInvoker.InvokeOn(GetCallback(), GetInvoker());

            return true;
        }
    }
}
