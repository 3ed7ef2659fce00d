using Fluid.Common;
using Fluid.Logging;
using Fluid.Timing;

namespace Fluid.Sequencing
{
    /// <summary>
    /// Used for sequences that don't need to be sequenced (stubs / client sequencers)
    /// </summary>
    public class InstantSequencer : Sequencer
    {
        /// <summary>
        /// A sequencer that never needs to be paused
        /// </summary>
        public static readonly ISequencer Instance = new InstantSequencer();

        /// <summary>
        /// Private: only the shared Instance exists.
        /// </summary>
        private InstantSequencer()
        {
            Name = "InstantSequencer";
        }

        /// <summary>
        /// Never pauses, so tasks run one after another with no hold.
        /// </summary>
        public override IHandle Pause(string description = null, Time? timeOut = null)
        {
            return Handle.Null;
        }
    }
}
