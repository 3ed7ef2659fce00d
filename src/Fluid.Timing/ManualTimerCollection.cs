/*
 * Keeps the manual timers created through it and passes each Elapse step to them; a one-shot timer
 * removes itself from the list when it fires.
 */
using System.Collections.Generic;
using System.Linq;

namespace Fluid.Timing
{
    public class ManualTimerCollection
    {
        private readonly List<ManualTimer> _timers = new List<ManualTimer>();

        public ITimer Once(Time duration, System.Action action)
        {
            Common.Wrapper<ManualTimer> wrapper = new Common.Wrapper<ManualTimer>();

            ManualTimer manualTimer = new ManualTimer(duration, autoRestart: false,
                delegate
                {
                    // The wrapper gives the handler its own timer, which exists only after
                    // construction; the timer is removed before the action runs.
                    _timers.Remove(wrapper.Value);
                    action();
                });

            manualTimer.Start();

            wrapper.Value = manualTimer;

            _timers.Add(manualTimer);

            return manualTimer;
        }

        public ITimer Start(Time interval, bool autoRestart, System.Action action)
        {
            ManualTimer manualTimer = new ManualTimer(interval, autoRestart, action);

            _timers.Add(manualTimer);

            manualTimer.Start();

            return manualTimer;
        }

        public void Elapse(Time duration)
        {
            // Iterates a copy so handlers can add or remove timers during the step.
            _timers.ToList().ForEach(t => t.Elapse(duration));
        }
    }
}
