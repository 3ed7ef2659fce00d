/*
 * Decorator that sets its Target only on tasks that still carry Target.Default before forwarding,
 * so a task's own target, or the target of the outermost target decorator, wins.
 */
namespace Fluid.Sequencing
{
    public class TargetSequencerDecorator : SequencerDecorator
    {
        private readonly Target _target;

        public TargetSequencerDecorator(ISequencer innerSequencer, Target target) : base(innerSequencer)
        {
            _target = target;
        }

        public override void Do(SequencerTask sequencerTask)
        {
            if (sequencerTask.Target == Target.Default)
            {
                sequencerTask.Target = _target;
            }

            _innerSequencer.Do(sequencerTask);
        }
    }
}
