/*
 * Event data built by Sequencer for each event it raises: the raising sequencer, the task (null
 * for AllTasksCompleted, Paused and Resumed), and progress counts given as summed CountValue.
 */
using System;

namespace Fluid.Sequencing
{
    public class SequencerTaskEventArgs : EventArgs
    {
        public ISequencer Sequencer { get; private set; }
        public SequencerTask SequencerTask { get; private set; }
        public int TotalTaskCount { get; private set; }
        public int RemainingTaskCount { get; private set; }

        public SequencerTaskEventArgs(ISequencer sequencer, SequencerTask sequencerTask, int remainingTaskCount, int totalTaskCount)
        {
            Sequencer = sequencer;
            SequencerTask = sequencerTask;
            this.TotalTaskCount = totalTaskCount;
            this.RemainingTaskCount = remainingTaskCount;
        }
    }
}
