using System;
using System.Threading;
using Fluid.Common;

namespace Fluid.Sequencing
{
    /// <summary>
    /// This is an abstract class created to be derived by all SequencerTask classes.
    /// Contains fields and methods that are to be implemented by all SequencerTask classes.
    /// </summary>
    public abstract class SequencerTask
    {
        /// <summary>
        /// Derived types get these defaults only by running this constructor; Flags stays
        /// TaskFlags.None and Label and Handle stay null until set.
        /// </summary>
        protected SequencerTask()
        {
            // Every task starts with Target.Default and a fresh Guid, so Id differs between
            // instances even when Label and Flags are equal.
            Target = Target.Default;
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Runs the task.
        /// </summary>
        /// <param name="synchronizationContext">The synchronization context the task runs with.</param>
        public abstract void Execute(SynchronizationContext synchronizationContext);

        /// <summary>
        /// This is a field of the type Guid.
        /// Used to hold a unique identifier of the task.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// This is a read-only field of the type int.
        /// Used to indicate the number of tasks this task represents; "1" for a single task.
        /// </summary>
        public virtual int CountValue => 1;

        /// <summary>
        /// This is a field of the type TaskFlags.
        /// Used to indicate the flags being associated to the task (for example TaskFlags.Background).
        /// </summary>
        public TaskFlags Flags { get; set; }

        /// <summary>
        /// This is a field of the type string.
        /// Used to indicate the label being associated to the task.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// This is a field of the type IHandle.
        /// Used to hold a handle associated with the task.
        /// </summary>
        public IHandle Handle { get; set; }

        /// <summary>
        /// This is a field of the type Target.
        /// Used to indicate the target of the task; Target.Default unless set.
        /// </summary>
        public Target Target { get; set; }

        /// <summary>
        /// This is a method that creates a string to represent this instance.
        /// Returns the Label if it is set; otherwise the name of the task's type.
        /// </summary>
        /// <returns>Returns the Label or the type name.</returns>
        public override string ToString()
        {
            // A null Label falls back to the type name, but an empty Label is returned as it
            // stands.
            return Label == null ? GetType().Name : Label;
        }
    }
}
