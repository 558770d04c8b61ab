/*
 * Tests the timing helpers with real sleeps, leaving margins of at least 50 ms around each
 * interval: a restartable one-shot timer, a callback rate gate, an interval gate, a step timer
 * that prints to Console, and a bounded history.
 */
using System;
using System.IO;
using System.Threading;
using Utilities;
using Xunit;

namespace Security.Tests
{
    public class TimingTests
    {
        [Fact]
        public void OneShotTimerRunsOnceAfterTheLastRestart()
        {
            int runs = 0;
            // The callback may run on another thread, hence Interlocked. Nothing runs before the
            // first Restart, even after 250 ms against a 200 ms delay.
            var timer = new OneShotTimer(200, () => Interlocked.Increment(ref runs));
            Thread.Sleep(250);
            Assert.Equal(0, runs);
            // Three restarts 30 ms apart keep pushing the deadline back. After 90 ms nothing has
            // run, and within 600 ms more it runs exactly once.
            for (int i = 0; i < 3; i++)
            {
                timer.Restart();
                Thread.Sleep(30);
            }
            Assert.Equal(0, runs);
            Thread.Sleep(600);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void RateGateRunsTheCallbackOncePerInterval()
        {
            int runs = 0;
            var gate = new RateGate();
            // The first Schedule runs at once; a second within the 300 ms interval is refused and
            // its callback dropped.
            Assert.True(gate.Schedule(300, () => runs++));
            Assert.False(gate.Schedule(300, () => runs++));
            Assert.Equal(1, runs);
            Thread.Sleep(350);
            Assert.True(gate.RunIfDue());
            Assert.Equal(2, runs);
        }

        [Fact]
        public void TimeGateOpensOncePerIntervalAndANewIntervalSetsTheNextSlot()
        {
            var gate = new TimeGate(300);
            Assert.True(gate.TryRun());
            Assert.False(gate.TryRun());
            // Asking for a 10 000 ms interval right after a run does not open the gate.
            Assert.False(gate.TryRunAfter(10_000));
            Thread.Sleep(350);
            Assert.True(gate.TryRun());
            // A zero interval right after a run still reports false.
            Assert.False(gate.TryRunAfter(0));
        }

        [Fact]
        public void StepTimerReportsThePreviousStepWhenTheNextBegins()
        {
            var output = new StringWriter();
            var original = Console.Out;
            Console.SetOut(output);
            try
            {
                var steps = new StepTimer();
                steps.Begin("load");
                // The first Begin has no previous step, so nothing is printed yet.
                Assert.DoesNotContain("#73", output.ToString());
                Thread.Sleep(5);
                steps.Begin("parse");
                steps.ReportElapsed();
            }
            finally
            {
                Console.SetOut(original);
            }
            Assert.Matches(@"#73 load \d+", output.ToString());
            Assert.Matches(@"#73 parse \d+", output.ToString());
        }

        [Fact]
        public void BoundedHistoryMovesARewrittenKeyToNewestAndEvictsTheOldest()
        {
            // Capacity 2. Rewriting "a" makes it the newest entry, so adding "c" evicts "b".
            var history = new BoundedHistory(2);
            history.Set("a", 1);
            history.Set("b", 2);
            history.Set("a", 3);
            history.Set("c", 4);
            Assert.Null(history.Lookup("b"));
            Assert.Equal(3, history.Lookup("a"));
            Assert.Equal(4, history.Lookup("c"));
            // A capacity of -1 keeps every entry, so key 0 survives ten inserts.
            var unbounded = new BoundedHistory(-1);
            for (int i = 0; i < 10; i++) unbounded.Set(i, i);
            Assert.Equal(0, unbounded.Lookup(0));
        }
    }
}
