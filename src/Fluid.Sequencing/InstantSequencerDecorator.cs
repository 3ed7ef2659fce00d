/*
 * Decorator that forwards tasks unchanged but makes Pause a no-op returning Handle.Null, so Pause
 * calls made through it never stop the inner sequencer.
 */
using Fluid.Common;
using Fluid.Timing;

namespace Fluid.Sequencing
{
    public class InstantSequencerDecorator : SequencerDecorator
    {
        public InstantSequencerDecorator(ISequencer innerSequencer) : base(innerSequencer)
        {
        }

        public override void Do(SequencerTask sequencerTask)
        {
            _innerSequencer.Do(sequencerTask);
        }

        public override IHandle Pause(string description = null, Time? timeOut = null)
        {
            return Handle.Null;
        }
    }
}
