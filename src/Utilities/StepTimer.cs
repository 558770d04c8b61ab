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
        public void SetLabel(string value) => label = value;
        public long StartMicroseconds() => startMicroseconds;
        public void SetStartMicroseconds(long value) => startMicroseconds = value;

        public void Begin(string label)
        {
            // StartMicroseconds stays zero until the first Begin, so the first call prints nothing.
            if (StartMicroseconds() != 0) ReportElapsed();
            SetLabel(label);
            SetStartMicroseconds(DateTime.Now.Ticks / 10);
        }

        public void ReportElapsed()
        {
            var now = DateTime.Now.Ticks / 10;
            Console.WriteLine(string.Format(StringTable.GetString73(), Label(), now - StartMicroseconds()));
        }

        private string label;
        private long startMicroseconds;
    }
}
