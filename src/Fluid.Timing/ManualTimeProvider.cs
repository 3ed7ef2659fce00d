/*
 * Provides a clock that moves only when Elapse is called: Now is advanced, and every timer created
 * here sees the same step.
 */
using System;

namespace Fluid.Timing
{
    public class ManualTimeProvider : ITimeProvider
    {
        public DateTime Now { get; set; }

        /// <summary>
        /// Returns Now unchanged, with no time-zone conversion.
        /// </summary>
        public DateTime UtcNow => Now;

        public DateTime Today => Now.Date;

        private readonly ManualTimerCollection _timerCollection = new ManualTimerCollection();

        public void Elapse(Time duration)
        {
            // Now is advanced before the timers run, so tick handlers read the new time.
            Now += duration;
            _timerCollection.Elapse(duration);
        }

        public ITimer Once(Time duration, System.Action action)
        {
            return _timerCollection.Once(duration, action);
        }

        public ITimer Start(Time duration, System.Action action, bool autoRestart = true)
        {
            return _timerCollection.Start(duration, autoRestart, action);
        }
    }
}
