/*
 * Decorator that puts its label in front of each task's label before forwarding, so chained
 * Label() calls build labels with the first-applied label first.
 */
namespace Fluid.Sequencing
{
    public class LabelSequencerDecorator : SequencerDecorator
    {
        private readonly string _label;

        public LabelSequencerDecorator(ISequencer innerSequencer, string label) : base(innerSequencer)
        {
            _label = label;
        }

        public override void Do(SequencerTask sequencerTask)
        {
            // Example: a task labelled "Load" sent through Label("Intro") becomes "Intro : Load",
            // and an unlabelled task becomes just "Intro".
            sequencerTask.Label = sequencerTask.Label != null ? _label + " : " + sequencerTask.Label : _label;
            _innerSequencer.Do(sequencerTask);
        }
    }
}
