/*
 * Decorator that ORs a fixed set of TaskFlags into each task before forwarding it, so flags
 * already on the task are kept and bits are only added.
 */
using System;

namespace Fluid.Sequencing
{
    public class FlagsSequencerDecorator : SequencerDecorator
    {
        private readonly TaskFlags _flags;

        public FlagsSequencerDecorator(ISequencer innerSequencer, TaskFlags flags) : base(innerSequencer)
        {
            _flags = flags;
        }

        public override void Do(SequencerTask sequencerTask)
        {
            sequencerTask.Flags |= _flags;
            _innerSequencer.Do(sequencerTask);
        }
    }
}
