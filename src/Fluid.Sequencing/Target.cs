using System;
using System.Collections.Generic;
using Fluid.Common;

namespace Fluid.Sequencing
{
    /// <summary>
    /// Decides where a new task goes in a queue; called under the sequencer lock with the current
    /// list.
    /// </summary>
    public abstract class Target
    {
        /// <summary>
        /// Adds the task as position zero in the sequence
        /// </summary>
        public static readonly Target Immediate = new ImmediateTarget();
        /// <summary>
        /// Adds the task inline to the sequence (after the last non-delayed task)
        /// </summary>
        public static readonly Target Default = new DefaultTarget();
        /// <summary>
        /// Adds the task as last the sequence
        /// </summary>
        public static readonly Target Final = new FinalTarget();

        /// <summary>
        /// Adds the task before the first matching task in the sequence
        /// </summary>
        public static Target Before(Predicate<SequencerTask> predicate)
        {
            return new BeforeTarget(predicate);
        }

        /// <summary>
        /// Adds the task after the first matching task in the sequence
        /// </summary>
        public static Target After(Predicate<SequencerTask> predicate)
        {
            return new AfterTarget(predicate);
        }

        /// <summary>
        /// Adds the task before the specified task in the sequence
        /// </summary>
        public static Target Before(SequencerTask sequencerTask)
        {
            return new BeforeTarget(t => t == sequencerTask);
        }

        /// <summary>
        /// Adds the task after the specified task in the sequence
        /// </summary>
        public static Target After(SequencerTask sequencerTask)
        {
            return new AfterTarget(t => t == sequencerTask);
        }

        /// <summary>
        /// Adds the task before the first task with that label in the sequence
        /// </summary>
        public static Target Before(string label)
        {
            return new BeforeTarget(t => t.Label == label);
        }

        /// <summary>
        /// Adds the task after the first task with that label in the sequence
        /// </summary>
        public static Target After(string label)
        {
            return new AfterTarget(t => t.Label == label);
        }

        /// <summary>
        /// Inserts immediately at position zero
        /// </summary>
        private class ImmediateTarget : Target
        {
            public override int GetInsertionIndex(List<SequencerTask> tasks)
            {
                return 0;
            }
        }

        /// <summary>
        /// Inserts inline (+ after the last non-delayed task)
        /// </summary>
        private class DefaultTarget : Target
        {
            /// <summary>
            /// Puts the task right after the last task whose Target is not Final, so Final tasks
            /// stay at the end; e.g. [A, B(final)] yields index 1.
            /// </summary>
            public override int GetInsertionIndex(List<SequencerTask> tasks)
            {
                // Compares by reference with the shared Final instance.
                var index = tasks.LastIndex(t => t.Target != Target.Final);
                // With no such task (-1) this is index 0, ahead of every Final task.
                return index + 1;
            }
        }

        /// <summary>
        /// Inserts at the end of the sequence
        /// </summary>
        private class FinalTarget : Target
        {
            public override int GetInsertionIndex(List<SequencerTask> tasks)
            {
                return tasks.Count;
            }
        }

        private class BeforeTarget : Target
        {
            private readonly Predicate<SequencerTask> _predicate;

            public BeforeTarget(Predicate<SequencerTask> predicate)
            {
                _predicate = predicate;
            }

            public override int GetInsertionIndex(List<SequencerTask> tasks)
            {
                // With no match it falls back to the end of the queue rather than failing.
                var matchIndex = tasks.FirstIndex(_predicate);
                return matchIndex == -1 ? tasks.Count : matchIndex;
            }
        }

        private class AfterTarget : Target
        {
            private readonly Predicate<SequencerTask> _predicate;

            public AfterTarget(Predicate<SequencerTask> predicate)
            {
                _predicate = predicate;
            }

            public override int GetInsertionIndex(List<SequencerTask> tasks)
            {
                var matchIndex = tasks.FirstIndex(_predicate);
                // e.g. a match at index 2 gives index 3; no match gives the end of the queue.
                return matchIndex == -1 ? tasks.Count : matchIndex + 1;
            }
        }

        /// <summary>
        /// Must return a value from 0 to tasks.Count inclusive.
        /// </summary>
        public abstract int GetInsertionIndex(List<SequencerTask> tasks);
    }
}
