/*
 * Runs a background loop that waits for the interval, then posts Tick and the optional action to a
 * synchronization context; the loop either repeats or stops after one tick. Each run of the loop
 * owns a cancellation source. Stop cancels that source, Start begins a new loop only when none is
 * running, and Restart does both. The constructor already starts the loop, so the static Start,
 * Once and Repeat factories return running timers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Fluid.Timing
{
    public class Timer : ITimer
    {
        private readonly System.Action _action;
        private readonly bool _autoRestart;

        private readonly SynchronizationContext _synchronizationContext;

#pragma warning disable IDE0044 // Add readonly modifier
        private CancellationTokenSource _cancellationTokenSource;
#pragma warning restore IDE0044 // Add readonly modifier

        private Time _interval;

        /// <summary>
        /// A shared do-nothing timer for callers that need an ITimer with no behaviour.
        /// </summary>
        public static readonly ITimer Null = NullTimer.Instance;

        public Time Interval
        {
            get => _interval;
            set
            {
                // Changing the interval restarts the wait, so the next tick comes a full new
                // interval after the change.
                _interval = value;
                Restart();
            }
        }

        public Timer(Time interval, System.Action action = null,
            bool autoRestart = true, SynchronizationContext synchronizationContext = null)
        {
            _interval = interval;
            _action = action;
            _autoRestart = autoRestart;
            // Falls back to the constructing thread's context; with neither given, ticks are posted
            // to the thread pool.
            _synchronizationContext = synchronizationContext ?? SynchronizationContext.Current ?? new SynchronizationContext();
            StartInternal();
        }

        private void StartInternal()
        {
            // A live source means a loop is already running, so this returns without starting
            // another one.
            if (_cancellationTokenSource != null &&
                !_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Token.ThrowIfCancellationRequested();
                return;
            }

            // The loop keeps its own source, so a later Restart's new source neither keeps this
            // loop running nor is cancelled by it.
            var cancellationTokenSource = _cancellationTokenSource = new CancellationTokenSource();
            Task.Run(async () =>
            {
                while (true)
                {
                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        break;
                    }
                    // If the source is cancelled during the wait, Task.Delay throws, and that ends
                    // the loop.
                    await Task.Delay(_interval, cancellationTokenSource.Token);
                    // Post hands the tick to the context without waiting for it, so the loop's
                    // next wait starts at once; Tick handlers run before the action.
                    _synchronizationContext.Post(
                        (state) =>
                        {
                            InvokeTick();
                            _action?.Invoke();
                        },
                        null);
                    if (!_autoRestart)
                    {
                        // A one-shot timer cancels its own source after its first post, so the
                        // loop exits at the next check.
                        cancellationTokenSource.Cancel();
                    }
                }
                cancellationTokenSource.Dispose();
            }, cancellationTokenSource.Token);
        }

        private void StopInternal()
        {
            // Does nothing if no loop has started or the current one is already cancelled.
            if (_cancellationTokenSource != null &&
                !_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }
        }

        public void Start()
        {
            StartInternal();
        }

        public void Stop()
        {
            StopInternal();
        }

        public void Restart()
        {
            StopInternal();
            StartInternal();
        }

        public event EventHandler Tick;

        public static Timer Start(Time interval, System.Action action = null,
            bool autoRestart = true, SynchronizationContext synchronizationContext = null)
        {
            Timer timer = new Timer(interval, action, autoRestart, synchronizationContext);
            // The constructor has already started the loop, so this call finds a live source and
            // does not start a second one.
            timer.Start();
            return timer;
        }

        public static Timer Once(Time interval, System.Action action = null,
            SynchronizationContext synchronizationContext = null)
        {
            return Start(interval, action, autoRestart: false, synchronizationContext: synchronizationContext);
        }

        public static Timer Repeat(Time interval, System.Action action = null,
            SynchronizationContext synchronizationContext = null)
        {
            return Start(interval, action, autoRestart: true, synchronizationContext: synchronizationContext);
        }

        public static ITimer Composite(params ITimer[] timers)
        {
            return new CompositeTimer(timers);
        }

        private void InvokeTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
