/*
 * Base for decorators: by default each forwards Name, Pause, the skip methods and RemoveMatching
 * to the wrapped sequencer, and subclasses define how Do changes a task before passing it on.
 */
using System;
using Fluid.Common;
using Fluid.Timing;

namespace Fluid.Sequencing
{
    public abstract class SequencerDecorator : ISequencer
    {
        protected readonly ISequencer _innerSequencer;

        protected SequencerDecorator(ISequencer innerSequencer)
        {
            _innerSequencer = innerSequencer;
        }

        public virtual string Name => _innerSequencer.Name;

        public virtual IHandle Pause(string description = null, Time? timeOut = null)
        {
            return _innerSequencer.Pause(description, timeOut);
        }

        public abstract void Do(SequencerTask sequencerTask);

        /// <summary>
        /// SkipTo is not virtual, so no decorator can change it.
        /// </summary>
        public void SkipTo(Predicate<SequencerTask> predicate)
        {
            _innerSequencer.SkipTo(predicate);
        }

        public virtual void SkipMatching(Predicate<SequencerTask> predicate)
        {
            _innerSequencer.SkipMatching(predicate);
        }

        public virtual void RemoveMatching(Predicate<SequencerTask> predicate)
        {
            _innerSequencer.RemoveMatching(predicate);
        }

        /// <summary>
        /// Does not dispose the wrapped sequencer.
        /// </summary>
        public virtual void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
