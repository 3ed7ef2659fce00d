using System.Collections.Generic;
using Fluid.Common;
using Fluid.Timing;

namespace Fluid.Sequencing
{
    /// <summary>
    /// Used internally by DoParallel, records sequencer tasks to replay in parallel
    /// </summary>
    public class CollectingSequencer : SequencerDecorator
    {
        public List<SequencerTask> Tasks { get; set; }

        public CollectingSequencer(ISequencer innerSequencer) : base(innerSequencer)
        {
            Tasks = new List<SequencerTask>();
        }

        public override void Do(SequencerTask sequencerTask)
        {
            // Uses the same insertion rules as Sequencer, but only records tasks; nothing is
            // executed.
            Tasks.Insert(sequencerTask.Target.GetInsertionIndex(Tasks), sequencerTask);
        }
    }
}
