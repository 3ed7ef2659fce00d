/*
 * Abstract base for tasks that hold a list of child sequencer tasks.
 */
using System.Collections.Generic;

namespace Fluid.Sequencing
{
    public abstract class GroupSequencerTask : SequencerTask
    {
        public List<SequencerTask> Tasks { get; set; }
    }
}
