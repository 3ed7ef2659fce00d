/*
 * A timer that does nothing, shared as a single instance: Start and Stop have no effect, Tick
 * handlers are dropped, and Interval only stores its value.
 */
using System;
using System.Threading;

namespace Fluid.Timing
{
    internal sealed class NullTimer : ITimer
    {
        private NullTimer()
        {
        }

        public Time Interval { get; set; }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public event EventHandler Tick
        {
            add { }
            remove { }
        }

        internal static readonly NullTimer Instance = new NullTimer();
    }
}
