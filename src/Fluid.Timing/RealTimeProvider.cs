/*
 * Serves the system clock and creates timers through Timer's static factories, passing no
 * synchronization context, so those timers run on real elapsed time.
 */
using System;

namespace Fluid.Timing
{
    public class RealTimeProvider : ITimeProvider
    {
        public DateTime Now => DateTime.Now;

        public DateTime UtcNow => DateTime.UtcNow;

        public DateTime Today => DateTime.Today;

        public ITimer Once(Time duration, System.Action action)
        {
            return Timer.Once(duration, action);
        }

        public ITimer Start(Time duration, System.Action action, bool autoRestart = true)
        {
            return Timer.Start(duration, action, autoRestart);
        }
    }
}
