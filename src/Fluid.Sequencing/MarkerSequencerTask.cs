using System.Threading;

namespace Fluid.Sequencing
{
    /// <summary>
    /// Performs nothing, but is a nice target for before() and after()
    /// </summary>
    public class MarkerSequencerTask : SequencerTask
    {
        /// <summary>
        /// Zero so markers do not count toward progress totals.
        /// </summary>
        public override int CountValue
        {
            get { return 0; }
        }

        public override void Execute(SynchronizationContext synchronizationContext)
        {
            // Nothing to do
        }
    }
}
