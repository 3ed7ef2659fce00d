/*
 * Blocks the processing thread until an empty callback posted to the synchronization context has
 * run, so the sequence waits for that context to reach the post. It does not check the Background
 * flag.
 */
using System.Threading;

namespace Fluid.Sequencing
{
    public class ForceRenderSequencerTask : SequencerTask
    {
        public override void Execute(SynchronizationContext synchronizationContext)
        {
            using (var waitHandle = new ManualResetEvent(false))
            {
                try
                {
                    synchronizationContext.Post(s =>
                    {
                        waitHandle.Set();
                    }, null);
                }
                finally
                {
                    waitHandle.WaitOne();
                }
            }
        }
    }
}
