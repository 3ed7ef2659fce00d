/*
 * Tests drive a Sequencer whose work is posted to a UiContext thread. Tasks write words into a
 * shared log, and the test compares the joined log. Expect appends a final task that sets an
 * event, waits for it, then compares the log. AssertHeldUntil appends a task and checks that it
 * stays blocked until a given release runs. Together the tests cover task order and targets, holds
 * that pause the queue, timeouts, timed waits, parallel groups, skipping and removal.
 * CollectingSequencer is used where the test inspects queued tasks instead of running them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Fluid.Common;
using Fluid.Sequencing;
using Fluid.Timing;
using Xunit;

namespace Fluid.Tests
{
    public class SequencerTests
    {
        /// <summary>
        /// These values are in milliseconds. Short is how long a check waits to show that something
        /// has not happened, and Long bounds waits for things expected to happen.
        /// </summary>
        private const int Short = 150, Long = 3000;
        private readonly UiContext _ui = new UiContext();
        private readonly List<string> _log = new List<string>();

        private Sequencer New() => new Sequencer(_ui, "test");

        private static Time Ms(int ms) => (Time)TimeSpan.FromMilliseconds(ms);

        /// <summary>
        /// Background tasks add from worker threads, so writes and reads of the log share one lock.
        /// </summary>
        private void Add(string s) { lock (_log) _log.Add(s); }

        private Action L(string s) => () => Add(s);

        private string Log { get { lock (_log) return string.Join(" ", _log); } }

        /// <summary>
        /// Finally places done.Set after the queued tasks. If it is not set within Long, the
        /// failure message carries the log so far.
        /// </summary>
        private void Expect(ISequencer s, string expected)
        {
            var done = new ManualResetEventSlim();
            s.Finally().Do(done.Set);
            Assert.True(done.Wait(Long), "sequencer stalled after: " + Log);
            Assert.Equal(expected, Log);
        }

        /// <summary>
        /// The appended task must stay unrun for Short ms, then run within Long ms once release is
        /// called.
        /// </summary>
        private static void AssertHeldUntil(ISequencer s, Action release)
        {
            var done = new ManualResetEventSlim();
            s.Do(done.Set);
            Assert.False(done.Wait(Short), "ran before the release");
            release();
            Assert.True(done.Wait(Long), "not resumed after the release");
        }

        [Theory]
        [InlineData(false, "a ui b")]
        [InlineData(true, "a worker b")]
        public void Tasks_run_in_order_on_the_context_or_in_background(bool background, string expected)
        {
            var s = New();
            s.Do(L("a"));
            (background ? s.InBackground() : s).Do(() => Add(Thread.CurrentThread == _ui.Thread ? "ui" : "worker"));
            s.Do(L("b"));
            Expect(s, expected);
        }

        [Fact]
        public void Targets_place_tasks_in_the_queue()
        {
            var s = New();
            // The gate holds the queue, so every following task is placed before any of them runs
            // and the final order shows only the targets. The expected order is: the immediate
            // tasks first, then a, then x placed before b, then b and y placed after it, then f
            // from Finally. z targets a missing label and ends up last.
            var gate = s.Pause("gate");
            s.Label("a").Do(L("a"));
            s.Finally().Do(L("f"));
            s.Label("b").Do(L("b"));
            s.Before("b").Do(L("x"));
            s.After("b").Do(L("y"));
            s.Do(new ActionSequencerTask(L("i")) { Target = Target.Immediate });
            var immediately = s.Immediately();
            immediately.Do(L("i1"));
            immediately.Do(L("i2"));
            s.Before("missing").Do(L("z"));
            gate.Release();
            Expect(s, "i1 i2 i a x b y f z");
        }

        [Fact]
        public void A_default_task_goes_ahead_of_queued_final_tasks()
        {
            // A default task added after a final task still runs ahead of it.
            var s = New();
            var gate = s.Pause("gate");
            s.Finally().Do(L("f"));
            s.Do(L("a"));
            gate.Release();
            Expect(s, "a f");
        }

        [Fact]
        public void A_failing_task_does_not_stop_the_queue()
        {
            var s = New();
            // The thrown exception writes nothing, and the next task still runs.
            s.InBackground().Do(() => throw new InvalidOperationException("fails"));
            s.Do(L("next"));
            Expect(s, "next");
        }

        [Fact]
        public void Decorators_build_label_paths_and_keep_an_explicit_target()
        {
            // Label decorators join their names with " : ", so A then B on task x gives "A : B :
            // x". InBackground sets the Background flag. An explicit Immediate target survives
            // Finally, which puts "i" first in the collected tasks.
            var c = new CollectingSequencer(null);
            c.Label("A").Label("B").InBackground().Do(new MarkerSequencerTask { Label = "x" });
            c.Finally().Do(new MarkerSequencerTask { Label = "i", Target = Target.Immediate });
            Assert.Equal(new[] { "i", "A : B : x" }, c.Tasks.Select(t => t.Label));
            Assert.Equal(TaskFlags.Background, c.Tasks[1].Flags);
        }

        [Theory]
        [InlineData("pauses")]
        [InlineData("handle")]
        [InlineData("counter")]
        [InlineData("async")]
        [InlineData("doPause")]
        [InlineData("doPause released early")]
        [InlineData("wait handle")]
        [InlineData("other sequencer")]
        public void Queue_is_held_until_released(string how)
        {
            var s = New();
            var got = new TaskCompletionSource<IHandle>();
            // This waits for the task to hand over its handle, then releases it. It is the release
            // for the cases that do not replace it.
            Action releaseGot = () => { Assert.True(got.Task.Wait(Long)); got.Task.Result.Release(); };
            Action release = releaseGot;
            var expected = "";
            switch (how)
            {
                case "pauses":
                    // Releasing only the first pause must leave the queue held by the second.
                    var first = s.Pause("1");
                    var second = s.Pause("2");
                    first.Release();
                    release = second.Release;
                    break;
                case "handle":
                    s.Do(h => got.SetResult(h));
                    break;
                case "counter":
                    // The handle needs two releases. The task gives one itself, so the test's
                    // release is the second.
                    s.Do(2, h => { h.Release(); got.SetResult(h); });
                    break;
                case "async":
                    var work = new TaskCompletionSource<bool>();
                    s.DoAsync(() => work.Task);
                    // A faulted task is expected to let the queue resume just as a completed one
                    // would.
                    release = () => work.SetException(new Exception("faulted work also resumes"));
                    break;
                case "doPause":
                    release = s.DoPause("p").Release;
                    break;
                case "doPause released early":
                    var gate = s.Pause("gate");
                    // The pause is released before its turn while the gate still holds the queue.
                    // After the gate opens, the early release must not hold the queue again.
                    s.DoPause("p").Release();
                    release = gate.Release;
                    break;
                case "wait handle":
                    var signal = new ManualResetEvent(false);
                    s.DoWaitFor(signal);
                    release = () => signal.Set();
                    break;
                case "other sequencer":
                    // The other sequencer is held by a pause, then waits 100 ms, then logs
                    // "other". s waits for all of that, so "other" is in the log when s resumes.
                    var other = New();
                    var busy = other.Pause("busy");
                    other.DoWait(Ms(100));
                    other.Do(L("other"));
                    s.DoWaitFor(other);
                    release = busy.Release;
                    expected = "other";
                    break;
            }
            AssertHeldUntil(s, release);
            Assert.Equal(expected, Log);
        }

        [Fact]
        public void Instantly_never_holds_the_queue()
        {
            var s = New();
            // The handle is never released, yet Instantly lets the queue go straight on.
            s.Instantly().Do((IHandle h) => Add("held"));
            s.Do(L("next"));
            Expect(s, "held next");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Pause_is_force_released_after_its_timeout(bool perPause)
        {
            var s = New();
            var watch = Stopwatch.StartNew();
            // One branch gives a 100 ms timeout to a pause created inside a running task. The
            // other relies on DefaultTimeOut to free a handle task that never releases. The 90 ms
            // lower bound leaves some slack under 100.
            if (perPause)
                s.Do(() => s.Pause("p", Ms(100)));
            else
            {
                s.DefaultTimeOut = TimeSpan.FromMilliseconds(100);
                s.Do((IHandle h) => { });
            }
            Expect(s, "");
            Assert.InRange(watch.ElapsedMilliseconds, 90, Long);
        }

        [Fact]
        public void DoWait_holds_the_queue_for_its_duration()
        {
            var s = New();
            var watch = Stopwatch.StartNew();
            s.DoWait(Ms(150));
            s.Do(L("after"));
            Expect(s, "after");
            // The 140 ms lower bound allows slack under the 150 ms wait.
            Assert.InRange(watch.ElapsedMilliseconds, 140, Long);
        }

        [Fact]
        public void DoWaitForever_keeps_waiting()
        {
            var c = new CollectingSequencer(null);
            c.DoWaitForever();
            // The collected wait task is executed directly on a pool thread. After Short ms it
            // must still be running. If it ended by throwing, its exception text appears in the
            // failure message.
            var wait = Task.Run(() => c.Tasks[0].Execute(null));
            Thread.Sleep(Short);
            Assert.False(wait.IsCompleted, wait.Exception?.ToString());
        }

        [Fact]
        public void DoParallel_runs_the_group_at_once_and_then_goes_on()
        {
            var s = New();
            var a = new ManualResetEventSlim();
            var b = new ManualResetEventSlim();
            bool aSawB = false, bSawA = false;
            s.Do(L("before"));
            // Each task sets its own event and then waits for the other's. Both see each other
            // only if they run at the same time. Run one after the other, the first would time out
            // after Long and record false.
            s.DoParallel(p =>
            {
                p.InBackground().Do(() => { a.Set(); aSawB = b.Wait(Long); });
                p.InBackground().Do(() => { b.Set(); bSawA = a.Wait(Long); });
            });
            s.Do(() => Add(aSawB && bSawA ? "both" : "not parallel"));
            Expect(s, "before both");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Skipping_releases_the_running_task_and_drops_those_before_the_target(bool skipTo)
        {
            var s = New();
            var started = new ManualResetEventSlim();
            // The "hold" task never releases its handle. Waiting on started makes sure it is
            // running before the skip. Both branches release it and drop "a", so only "t" logs.
            s.Label("hold").Do((IHandle h) => started.Set());
            s.Label("a").Do(L("a"));
            s.Label("t").Do(L("t"));
            Assert.True(started.Wait(Long));
            if (skipTo)
                s.SkipTo("t");
            else
                s.SkipMatching(t => t.Label == "hold" || t.Label == "a");
            Expect(s, "t");
        }

        [Fact]
        public void Skipped_waits_and_removed_tasks_never_run()
        {
            var s = New();
            // The gate keeps everything queued while the skips apply. SkipWait drops both waits,
            // the endless one and the 30 s one. Remove drops both tasks labelled "r".
            var gate = s.Pause("gate");
            s.DoWaitForever();
            s.DoWait((Time)TimeSpan.FromSeconds(30));
            s.Do(L("k"));
            s.Label("r").Do(L("r"));
            s.Do(L("k2"));
            s.Label("r").Do(L("r2"));
            s.SkipWait();
            s.Remove("r");
            gate.Release();
            Expect(s, "k k2");
        }

        [Fact]
        public void SkipWait_ends_the_running_wait_and_the_next_task_runs()
        {
            var s = New();
            var wait = new WaitSequencerTask { Duration = (Time)TimeSpan.FromSeconds(30) };
            s.Do(wait);
            s.Do(L("b"));
            // SkipWait can end the running wait only once its Handle is set, so the test spins
            // until it is.
            Assert.True(SpinWait.SpinUntil(() => wait.Handle != null, Long), "the running wait has no handle to end it");
            s.SkipWait();
            Expect(s, "b");
        }
    }
}
