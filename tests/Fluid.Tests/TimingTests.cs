/*
 * Tests check the ManualTimeProvider, which moves fake time only when Elapse is called, and the
 * Timer helpers, which run on real time. The manual tests trace tick counts as time advances. The
 * real-time tests use SynchronizationContexts to check where and how often ticks and actions run,
 * including stop, restart and a timer made on a thread with no context.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Fluid.Timing;
using Xunit;
using Timer = Fluid.Timing.Timer;

namespace Fluid.Tests
{
    public class TimingTests
    {
        private static Time S(double seconds) => (Time)TimeSpan.FromSeconds(seconds);

        [Fact]
        public void Manual_provider_fires_a_one_shot_once_when_its_time_has_elapsed()
        {
            // The start is five seconds before midnight, so by the time the 10 s one-shot fires,
            // Today has rolled over to the next day.
            var start = new DateTime(2020, 1, 1, 23, 59, 55);
            var provider = new ManualTimeProvider { Now = start };
            var seen = new List<DateTime>();
            provider.Once(S(10), () => seen.Add(provider.Now));
            provider.Elapse(S(4));
            Assert.Empty(seen);
            provider.Elapse(S(6));
            provider.Elapse(S(20));
            // The recorded time is exactly start plus 10 s, reached by the 4 s and 6 s steps. The
            // extra 20 s does not fire it again.
            Assert.Equal(new[] { start.AddSeconds(10) }, seen);
            Assert.Equal(new DateTime(2020, 1, 2), provider.Today);
        }

        [Fact]
        public void Manual_repeating_timer_ticks_once_per_interval_passed_while_running()
        {
            var provider = new ManualTimeProvider();
            var ticks = 0;
            var timer = provider.Start(S(10), () => ticks++);
            provider.Elapse(S(35));
            // Elapsing 35 s with a 10 s interval passes 10, 20 and 30, giving three ticks.
            Assert.Equal(3, ticks);
            timer.Stop();
            provider.Elapse(S(100));
            timer.Start();
            // The 100 s spent stopped adds nothing. Counting restarts at Start, so 9 s gives no
            // tick and the 10th second gives the fourth.
            provider.Elapse(S(9));
            Assert.Equal(3, ticks);
            provider.Elapse(S(1));
            Assert.Equal(4, ticks);
            provider.Elapse(S(6));
            // The new interval counts from the last tick: 6 + 8 = 14 s gives nothing, and 15 s
            // gives the fifth tick.
            timer.Interval = S(15);
            provider.Elapse(S(8));
            Assert.Equal(4, ticks);
            provider.Elapse(S(1));
            Assert.Equal(5, ticks);
        }

        [Fact]
        public void Manual_repeating_timer_with_zero_interval_ticks_once_per_elapse()
        {
            var provider = new ManualTimeProvider();
            var ticks = 0;
            // A zero interval gives one tick per Elapse, not a loop. The assertion stops a runaway
            // at ten ticks.
            provider.Start(Time.Zero, () => Assert.True(++ticks < 10, "runaway ticks"));
            provider.Elapse(S(1));
            provider.Elapse(S(1));
            Assert.Equal(2, ticks);
        }

        [Fact]
        public void Composite_stops_all_its_timers_and_supports_nothing_else()
        {
            var provider = new ManualTimeProvider();
            var ticks = 0;
            var composite = Timer.Composite(provider.Start(S(1), () => ticks++), provider.Start(S(2), () => ticks++));
            composite.Stop();
            provider.Elapse(S(5));
            // Left running, the 5 s would have given five ticks plus two.
            Assert.Equal(0, ticks);
            Assert.Throws<NotSupportedException>(() => composite.Interval);
            Assert.Throws<NotSupportedException>(() => composite.Start());
        }

        [Fact]
        public void Timer_once_ticks_then_acts_on_the_given_context_one_time()
        {
            var ui = new UiContext();
            var log = new List<string>();
            var done = new ManualResetEventSlim();
            var timer = Timer.Once(S(0.05), () => { log.Add(Thread.CurrentThread == ui.Thread ? "action on ui" : "action elsewhere"); done.Set(); }, ui);
            timer.Tick += (s, e) => log.Add("tick");
            Assert.True(done.Wait(3000));
            Thread.Sleep(150);
            // The Tick event comes before the action, and the action runs on the UI thread. The
            // sleep leaves time for any unexpected second tick to show up.
            Assert.Equal(new[] { "tick", "action on ui" }, log);
        }

        [Fact]
        public void Timer_repeats_until_stopped()
        {
            var ticks = 0;
            var timer = Timer.Repeat(S(0.02), () => Interlocked.Increment(ref ticks), new UiContext());
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref ticks) >= 3, 3000));
            timer.Stop();
            var atStop = Volatile.Read(ref ticks);
            Thread.Sleep(200);
            // One tick that was already in flight when Stop ran is tolerated.
            Assert.InRange(Volatile.Read(ref ticks), atStop, atStop + 1);
        }

        [Fact]
        public void Timer_made_on_a_thread_without_a_context_still_ticks()
        {
            var done = new ManualResetEventSlim();
            // The thread has no SynchronizationContext and ends before the timer is due, yet the
            // action must still run.
            var thread = new Thread(() => Timer.Once(S(0.05), done.Set));
            thread.Start();
            thread.Join();
            Assert.True(done.Wait(3000));
        }

        [Fact]
        public void One_shot_restarted_from_its_tick_ticks_again()
        {
            var ticks = 0;
            var ready = new ManualResetEventSlim();
            var again = new ManualResetEventSlim();
            Timer timer = null;
            // The tick waits on ready so that timer is assigned before Restart is called. The
            // first tick restarts the timer, and the second sets again.
            timer = Timer.Once(S(0.05), () =>
            {
                ready.Wait();
                if (Interlocked.Increment(ref ticks) == 1) timer.Restart(); else again.Set();
            }, new InlineContext());
            ready.Set();
            Assert.True(again.Wait(3000));
        }

        /// <summary>Runs each tick on the timer's own thread, between its wait and its next check.</summary>
        private sealed class InlineContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => d(state);
        }
    }
}
