/*
 * Contract for a startable, stoppable timer that raises Tick after each interval.
 */
using System;
using System.Threading;

namespace Fluid.Timing
{
    public interface ITimer
    {
        Time Interval { get; set; }

        void Start();

        void Stop();
        
        event EventHandler Tick;
    }
}
