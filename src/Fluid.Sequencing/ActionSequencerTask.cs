/*
 * Runs its Action as one step of a sequence. When the Background flag is set, the Action is called
 * directly on the thread that processes the queue. Otherwise it is posted to the given
 * synchronization context, and the caller blocks until a second posted callback signals that it
 * has run.
 */
using System;
using System.Threading;
using Fluid.Common;

namespace Fluid.Sequencing
{
    public class ActionSequencerTask : SequencerTask
    {
        public Action Action { get; set; }

        public ActionSequencerTask()
        {
        }

        public ActionSequencerTask(Action action)
        {
            Action = action;
        }

        public override void Execute(SynchronizationContext synchronizationContext)
        {
            // Flags can be added by FlagsSequencerDecorator, for example through InBackground().
            if ((Flags & TaskFlags.Background) != 0)
            {
                Action();
            }
            else
            {
                using (var invokeFinished = new ManualResetEvent(false))
                {
                    try
                    {
                        synchronizationContext.Post(Action);

                        synchronizationContext.Post(s =>
                        {
                            invokeFinished.Set();
                        }, null);
                    }
                    finally
                    {
                        invokeFinished.WaitOne();
                    }
                }
            }
        }
    }
}
