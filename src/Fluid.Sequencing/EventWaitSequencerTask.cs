/*
 * A sequence step that blocks the processing thread until the given wait handle is signalled,
 * which holds back every later task.
 */
using System.Threading;

namespace Fluid.Sequencing
{
    public class EventWaitSequencerTask : SequencerTask
    {
        private readonly EventWaitHandle _waitHandle;

        public EventWaitSequencerTask(EventWaitHandle handle)
        {
            _waitHandle = handle;
        }

        public override void Execute(SynchronizationContext synchronizationContext)
        {
            _waitHandle.WaitOne();
        }
    }
}
