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
        private long nextRunTicks = 0;

        public long GetNextRunTicks() => nextRunTicks;

        protected void SetNextRunTicks(long value) => nextRunTicks = value;

        /// <summary>起動間隔</summary>
        private long intervalTicks;

        public long GetIntervalTicks() => intervalTicks;

        public void SetIntervalTicks(long value) => intervalTicks = value;

        public TimeGate() { }

        public TimeGate(long interval)
            => SetIntervalTicks(interval);

        public bool TryRunAfter(long interval)
        {
            SetIntervalTicks(interval);
            return TryRun();
        }

        /// <summary>まだ実行できなかったら何もせず false を返す</summary>
        public bool TryRun()
        {
            // Milliseconds, converted from 100-ns ticks.
            long now = DateTime.Now.Ticks / 10000;
            if (GetNextRunTicks() != 0 && now < GetNextRunTicks())
            {
                return false;
            }

            SetNextRunTicks(now + GetIntervalTicks());

            return true;
        }
    }
}
