/*
 * Does the same time check as RateGate without a callback. TryRun returns true and reserves the
 * next slot, interval milliseconds later, or returns false when called before that slot.
 * TryRunAfter changes the interval first, so the new value sets the following slot.
 */
using System;

namespace Utilities
{
    public class TimeGate
    {
        /// <summary>次回起動可能時間</summary>
        private long nextRunMs = 0;

        public long GetNextRunMs() => nextRunMs;

        protected void SetNextRunMs(long value) => nextRunMs = value;

        /// <summary>起動間隔</summary>
        private long intervalMs;

        public long GetIntervalMs() => intervalMs;

        public void SetIntervalMs(long value) => intervalMs = value;

        public TimeGate() { }

        public TimeGate(long interval)
            => SetIntervalMs(interval);

        public bool TryRunAfter(long interval)
        {
            SetIntervalMs(interval);
            return TryRun();
        }

        /// <summary>まだ実行できなかったら何もせず false を返す</summary>
        public bool TryRun()
        {
            // Milliseconds, converted from 100-ns ticks.
            long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            if (GetNextRunMs() != 0 && now < GetNextRunMs())
            {
                return false;
            }

            SetNextRunMs(now + GetIntervalMs());

            return true;
        }
    }
}
