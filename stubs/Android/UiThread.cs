// Stand-in for Android's main looper: one UI thread with a queue and a SynchronizationContext that posts to it.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.App
{
    internal static class UiThread
    {
        private static readonly object Gate = new object();
        private static readonly Queue<Action> Queue = new Queue<Action>();
        private static Thread s_thread;
        private static bool s_busy;
        private static int s_hostThreadsAtWork;

        public static bool IsCurrent => Thread.CurrentThread == s_thread;

        public static void Ensure()
        {
            lock (Gate)
            {
                if (s_thread != null) return;
                s_hostThreadsAtWork = PoolThreadsAtWork();
                s_thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                s_thread.Start(s_thread);
            }
        }

        /// <summary>Ends the loop and drops what is queued, as a killed process would.</summary>
        public static void Kill()
        {
            lock (Gate)
            {
                s_thread = null;
                Queue.Clear();
                Monitor.PulseAll(Gate);
            }
        }

        public static void Post(Action action)
        {
            lock (Gate)
            {
                Queue.Enqueue(action);
                Monitor.PulseAll(Gate);
            }
        }

        /// <summary>Runs now when on the UI thread, else posts.</summary>
        public static void Run(Action action)
        {
            if (IsCurrent) action();
            else Post(action);
        }

        public static void Send(Action action)
        {
            if (IsCurrent || s_thread == null) { action(); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static void Loop(object self)
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            while (true)
            {
                Action action;
                lock (Gate)
                {
                    s_busy = false;
                    Monitor.PulseAll(Gate);
                    while (Queue.Count == 0 && s_thread == self) Monitor.Wait(Gate);
                    if (s_thread != self) return;
                    action = Queue.Dequeue();
                    s_busy = true;
                }
                try { action(); }
                catch (Exception e) { AndroidHost.Report(e); }
            }
        }

        /// <summary>
        /// True once the queue is empty, the thread is not running anything and no thread-pool work
        /// is waiting or running, twice in a row quietMs apart; false when timeoutMs passes first.
        /// </summary>
        public static bool WaitIdle(int quietMs, int timeoutMs)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                lock (Gate)
                {
                    while (s_busy || Queue.Count > 0)
                    {
                        var left = end - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero) return false;
                        Monitor.Wait(Gate, left);
                    }
                }
                Thread.Sleep(quietMs);
                lock (Gate)
                {
                    if (!s_busy && Queue.Count == 0 && ThreadPool.PendingWorkItemCount == 0 && PoolThreadsAtWork() <= s_hostThreadsAtWork) return true;
                }
                if (DateTime.UtcNow >= end) return false;
            }
        }

        /// <summary>Thread-pool threads running work: the app's (a load, a parse) beyond the host's own, counted at start.</summary>
        private static int PoolThreadsAtWork()
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            ThreadPool.GetAvailableThreads(out var available, out _);
            return max - available;
        }

        private sealed class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => UiThread.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => UiThread.Send(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
