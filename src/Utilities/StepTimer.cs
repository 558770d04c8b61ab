/*
 * Times consecutive named steps: Begin prints how long the previous step took, then starts timing
 * the new one. Dividing DateTime ticks of 100 ns by 10 gives microseconds.
 */
using System;
using Resources;

namespace Utilities
{
    public class StepTimer
    {
        public string Label() => label;
        public void SetLabel(string f) => label = f;
        public long StartTicks() => startTicks;
        public void SetStartTicks(long f) => startTicks = f;

        public void Begin(string f)
        {
            // StartTicks stays zero until the first Begin, so the first call prints nothing.
            if (StartTicks() != 0) ReportElapsed();
            SetLabel(f);
            SetStartTicks(DateTime.Now.Ticks / 10);
        }

        public void ReportElapsed()
        {
            var f = DateTime.Now.Ticks / 10;
            Console.WriteLine(string.Format(StringTable.GetString73(), Label(), f - StartTicks()));
        }

        private string label;
        private long startTicks;
    }
}
