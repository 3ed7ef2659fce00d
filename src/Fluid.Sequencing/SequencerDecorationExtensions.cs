/*
 * Fluent helpers that wrap a sequencer in decorators, each of which changes the tasks passed to Do
 * by adding flags, prefixing labels or choosing where the task is inserted. Decorators stack, so
 * calls chain, as in s.InBackground().Label("Load").Do(...).
 */
using System;

namespace Fluid.Sequencing
{
    public static class SequencerDecorationExtensions
    {
        public static ISequencer InBackground(this ISequencer sequencer)
        {
            return new FlagsSequencerDecorator(sequencer, TaskFlags.Background);
        }

        public static ISequencer Label(this ISequencer sequencer, string label)
        {
            return new LabelSequencerDecorator(sequencer, label);
        }

        [Obsolete("Use Label() instead")]
        public static ISequencer WithName(this ISequencer sequencer, string name)
        {
            return new LabelSequencerDecorator(sequencer, name);
        }

        /// <summary>
        /// Affects only tasks that still have the Default target. The predicate is checked against
        /// the queue when each task is inserted, and with no match the task goes last.
        /// </summary>
        public static ISequencer Before(this ISequencer sequencer, Predicate<SequencerTask> predicate)
        {
            return new TargetSequencerDecorator(sequencer, Target.Before(predicate));
        }

        public static ISequencer After(this ISequencer sequencer, Predicate<SequencerTask> predicate)
        {
            return new TargetSequencerDecorator(sequencer, Target.After(predicate));
        }

        public static ISequencer Before(this ISequencer sequencer, string label)
        {
            return new TargetSequencerDecorator(sequencer, Target.Before(label));
        }

        public static ISequencer After(this ISequencer sequencer, string label)
        {
            return new TargetSequencerDecorator(sequencer, Target.After(label));
        }

        public static ISequencer Before(this ISequencer sequencer, SequencerTask sequencerTask)
        {
            return new TargetSequencerDecorator(sequencer, Target.Before(sequencerTask));
        }

        public static ISequencer After(this ISequencer sequencer, SequencerTask sequencerTask)
        {
            return new TargetSequencerDecorator(sequencer, Target.After(sequencerTask));
        }

        /// <summary>
        /// Queues a marker at the head, then returns a decorator that inserts before it, so
        /// successive Do calls keep their order ahead of the rest. Example: Do(a) and then Do(b) on
        /// the result give a, b, marker, then the old queue. If the worker has already taken the
        /// marker, later tasks find no match and go last.
        /// </summary>
        public static ISequencer Immediately(this ISequencer sequencer)
        {
            var markerSequencerTask = new MarkerSequencerTask() { Label = "Immediately", Target = Target.Immediate };
            sequencer.Do(markerSequencerTask);
            return sequencer.Before(markerSequencerTask);
        }

        public static ISequencer Finally(this ISequencer sequencer)
        {
            return new TargetSequencerDecorator(sequencer, Target.Final);
        }

        /// <summary>
        /// Drops every task now waiting, through SkipToEnd, which also releases the running task's
        /// latest pause. It returns the same sequencer for new tasks.
        /// </summary>
        public static ISequencer Exclusively(this ISequencer sequencer)
        {
            sequencer.SkipToEnd();
            return sequencer;
        }

        public static ISequencer Instantly(this ISequencer sequencer)
        {
            return new InstantSequencerDecorator(sequencer);
        }
    }
}
