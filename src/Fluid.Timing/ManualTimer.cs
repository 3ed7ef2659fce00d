/*
 * Simulates a timer whose time advances only through Elapse. It counts down a remaining amount and
 * raises Tick when that reaches zero, then either rearms by the interval or stops. Start arms it,
 * Stop disarms it, and Elapse does nothing while it is stopped.
 */
using System;

namespace Fluid.Timing
{
    public class ManualTimer : ITimer
    {
        private readonly bool _autoRestart;

        private Time _interval;

        private Time _remaining;

        private bool _isRunning;

        public ManualTimer(
            Time? interval = default,
            bool autoRestart = true,
            System.Action action = null)
        {
            _interval = interval ?? Time.Zero;
            _autoRestart = autoRestart;
            _remaining = _interval;

            if (action != null)
            {
                // The action is attached as a Tick handler, so it runs together with any other
                // subscribers, in the order they subscribed.
                Tick += delegate { action(); };
            }
        }

        public void Elapse(Time elapsed)
        {
            if (!_isRunning)
            {
                return;
            }

            _remaining -= elapsed;

            if (_remaining > Time.Zero)
            {
                return;
            }

            if (_autoRestart)
            {
                // One large step fires one tick per interval passed: with interval 10 and
                // remaining 10, Elapse(35) gives -25, then ticks three times to end at 5. A zero
                // or negative interval ticks once per Elapse; a handler that stops the timer ends
                // the ticks.
                while (_isRunning && _remaining <= Time.Zero)
                {
                    _remaining += _interval;
                    InvokeTick();
                    if (_interval <= Time.Zero)
                    {
                        _remaining = Time.Zero;
                        break;
                    }
                }
            }
            else
            {
                // Stopping before the tick lets a handler call Start to rearm the timer with a
                // full interval.
                Stop();
                InvokeTick();
            }
        }

        public void Stop()
        {
            _isRunning = false;
        }

        public Time Interval
        {
            get => _interval;
            set
            {
                if (_isRunning)
                {
                    // While the timer runs, the remaining time shifts by the size of the change:
                    // interval 10 with 4 left, set to 15, leaves 9.
                    _remaining += value - _interval;
                }
                _interval = value;
            }
        }

        public void Start()
        {
            // Calling Start on a running timer keeps its current countdown instead of resetting
            // it.
            if (!_isRunning)
            {
                _remaining = _interval;
                _isRunning = true;
            }
        }

        public event EventHandler Tick;

        private void InvokeTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
