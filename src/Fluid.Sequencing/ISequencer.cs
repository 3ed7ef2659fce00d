using System;
using Fluid.Common;
using Fluid.Logging;
using Fluid.Timing;

namespace Fluid.Sequencing
{
    /// <summary>
    /// Interface implemented in the Sequencer.cs class. Contains the methods and the property of a sequencer.
    /// </summary>
    public interface ISequencer
    {
        /// <summary>
        /// ParallelSequencerTask uses the same text as both the pause description and the name of
        /// each child sequencer.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Adds a task to the sequencer.
        /// </summary>
        /// <param name="sequencerTask">
        /// Specifies the task to run.
        /// </param>
        void Do(SequencerTask sequencerTask);
        
        /// <summary>
        /// Pauses the sequencer until the returned handle is released.
        /// </summary>
        /// <param name="description">
        /// Specifies the description of the pause.
        /// </param>
        /// <param name="timeOut">
        /// Specifies the time value of the type Time for the pause.
        /// </param>
        /// <returns></returns>
        IHandle Pause(string description = null, Time? timeOut = null);
        
        /// <summary>
        /// Removes the tasks that match the predicate.
        /// </summary>
        /// <param name="predicate">
        /// Specifies the predicate the tasks are compared with.
        /// </param>
        void RemoveMatching(Predicate<SequencerTask> predicate);
        
        /// <summary>
        /// Skips the tasks that match the predicate.
        /// </summary>
        /// <param name="predicate">
        /// Specifies the predicate the tasks are compared with.
        /// </param>
        void SkipMatching(Predicate<SequencerTask> predicate);
        
        /// <summary>
        /// Skips ahead to the first task that matches the predicate.
        /// </summary>
        /// <param name="predicate">
        /// Specifies the predicate the tasks are compared with.
        /// </param>
        void SkipTo(Predicate<SequencerTask> predicate);
    }
}
