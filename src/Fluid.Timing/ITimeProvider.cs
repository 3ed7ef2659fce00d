/*
 * Abstracts clock reads and timer creation so code can run against real time or a manually
 * advanced clock.
 */
using System;

namespace Fluid.Timing
{
    public interface ITimeProvider
    {
        DateTime Now { get; }
        DateTime UtcNow { get; }
        DateTime Today { get; }
        ITimer Once(Time duration, System.Action action);
        ITimer Start(Time duration, System.Action action, bool autoRestart = true);
    }
}
