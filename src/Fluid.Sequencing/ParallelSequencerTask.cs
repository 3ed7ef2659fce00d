/*
 * Runs each grouped subtask on a new Sequencer with the caller's synchronization context, pausing
 * the parent sequencer once per subtask and passing that pause handle to the child's DoRelease.
 */
using System.Threading;

namespace Fluid.Sequencing
{
    public class ParallelSequencerTask : GroupSequencerTask
    {
        private readonly ISequencer _parentSequencer;

        public ParallelSequencerTask(ISequencer parentSequencer)
        {
            _parentSequencer = parentSequencer;
        }

        public override void Execute(SynchronizationContext synchronizationContext)
        {
            var i = 0;
            foreach (var subSeqTask in Tasks)
            {
                // The third subtask gets the name "ParallelSequencerTask #2", which labels both
                // its pause and its sequencer.
                var taskName = $"ParallelSequencerTask #{i++}";
                var pauseHandle = _parentSequencer.Pause(taskName);
                var sequencer = new Sequencer(synchronizationContext, taskName);
                sequencer.Do(subSeqTask);
                sequencer.DoRelease(pauseHandle);
            }
        }
    }
}
