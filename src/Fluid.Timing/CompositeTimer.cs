/*
 * Groups several timers so that one Stop call stops each of them; Stop is the only member it
 * forwards, and Interval, Start and Tick throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fluid.Timing
{
    public class CompositeTimer : ITimer
    {
        private readonly List<ITimer> _timers;

        public CompositeTimer(List<ITimer> timers)
        {
            // Copies the list, so later changes to the caller's list don't change which timers get
            // stopped.
            _timers = timers.ToList();
        }

        public CompositeTimer(params ITimer[] timers)
        {
            _timers = timers.ToList();
        }

        public Time Interval
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public void Start()
        {
            throw new NotSupportedException();
        }

        public event EventHandler Tick
        {
            add => throw new NotSupportedException();
            remove => throw new NotSupportedException();
        }

        public void Stop()
        {
            foreach (var timer in _timers)
            {
                timer.Stop();
            }
        }
    }
}
