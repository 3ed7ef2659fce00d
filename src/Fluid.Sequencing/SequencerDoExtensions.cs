/*
 * Extension methods that turn actions, waits, pauses and nested sequences into tasks on an
 * ISequencer, built on Do, Pause, SkipTo, SkipMatching and RemoveMatching. A task that must hold
 * the queue calls Pause while it runs and releases the handle later, from a callback, another
 * sequencer or a counter. Sub-sequences get their own Sequencer, and DoParallel collects tasks
 * through a CollectingSequencer before queuing them as one ParallelSequencerTask.
 */
using System;
using System.Threading.Tasks;
using Fluid.Common;
using Fluid.Logging;
using Fluid.Timing;

namespace Fluid.Sequencing
{
    public static class SequencerDoExtensions
    {
        public static void Do(this ISequencer sequencer, Action action)
        {
            // A null action queues nothing.
            if (action == null)
            {
                return;
            }

            sequencer.Do(new ActionSequencerTask() { Action = action });
        }

        /// <summary>
        /// Pausing while the task runs ties the pause to that task, so the queue waits until action
        /// releases the handle.
        /// </summary>
        public static void Do(this ISequencer sequencer, Action<IHandle> action)
        {
            sequencer.Do(() =>
            {
                var handle = sequencer.Pause("Do action with handle");
                action(handle);
            });
        }

        public static void Do(this ISequencer sequencer, int count, Action<IHandle> action)
        {
            sequencer.Do(() =>
            {
                var handle = sequencer.Pause(count, "Do action with counter handle");
                action(handle);
            });
        }

        /// <summary>
        /// The continuation runs whether the task completes, faults or is cancelled, so a failing
        /// action still lets the queue move on.
        /// </summary>
        public static void DoAsync(this ISequencer sequencer, Func<Task> action)
        {
            sequencer.Do(h =>
            {
                action().ContinueWith(t => { h.Release(); });
            });
        }

        /// <summary>
        /// The caller gets a CounterHandle built from count and this pause's Release, not the pause
        /// handle itself.
        /// </summary>
        public static IHandle Pause(this ISequencer sequencer, int count, string description = null, Time? timeOut = null)
        {
            IHandle handle = sequencer.Pause(description, timeOut);
            return new CounterHandle(count, handle.Release);
        }

        /// <summary>
        /// Matches the exact label, so Remove("Load") misses a task whose label became "Intro :
        /// Load".
        /// </summary>
        public static void Remove(this ISequencer sequencer, string name)
        {
            sequencer.RemoveMatching(t => t.Label == name);
        }

        public static void Remove(this ISequencer sequencer, SequencerTask sequencerTask)
        {
            sequencer.RemoveMatching(t => t == sequencerTask);
        }

        public static void Clear(this ISequencer sequencer)
        {
            sequencer.RemoveMatching(t => true);
        }

        /// <summary>
        /// Queues a marker last through Finally and then skips to it, dropping every task waiting
        /// now and releasing the running task's latest pause.
        /// </summary>
        public static void SkipToEnd(this ISequencer sequencer)
        {
            var marker = new MarkerSequencerTask();
            sequencer.Finally().Do(marker);
            sequencer.SkipTo(marker);
        }

        public static void SkipTo(this ISequencer sequencer, string label)
        {
            sequencer.SkipTo(t => t.Label == label);
        }

        public static void SkipTo(this ISequencer sequencer, SequencerTask sequencerTask)
        {
            sequencer.SkipTo(t => t == sequencerTask);
        }

        /// <summary>
        /// Drops only the WaitSequencerTasks at the head of the queue, plus the running task's
        /// latest pause if that task is a WaitSequencerTask.
        /// </summary>
        public static void SkipWait(this ISequencer sequencer)
        {
            sequencer.SkipMatching(t => t is WaitSequencerTask);
        }

        /// <summary>
        /// Returns at once. The wrapper's Handle is filled only when the queued task runs and
        /// pauses.
        /// </summary>
        public static IHandle DoPause(this ISequencer sequencer, string description, Time? timeOut = null)
        {
            var wrapper = new HandleWrapper();

            sequencer.Do(() =>
            {
                wrapper.Handle = sequencer.Pause(description, timeOut);
            });

            return wrapper;
        }

        public static void DoWait(this ISequencer sequencer, Time duration)
        {
            sequencer.Do(new WaitSequencerTask() { Duration = duration });
        }

        public static void DoWaitForever(this ISequencer sequencer)
        {
            // An infinite delay never completes, so this task waits for ever.
            sequencer.Do(new WaitSequencerTask() { Duration = (Time)System.Threading.Timeout.InfiniteTimeSpan });
        }

        /// <summary>
        /// When this task runs, it pauses this sequencer and queues a Final task on the other
        /// sequencer that releases the pause. This queue therefore resumes once the other has
        /// reached that task, or when the timeout forces the pause free.
        /// </summary>
        public static void DoWaitFor(this ISequencer sequencer, ISequencer otherSequencer, string description = "", Time? timeOut = null)
        {
            var label = $"DoWaitFor sequencer {otherSequencer.Name} {description}";

            sequencer.Label(label).Do(() =>
            {
                var handle = sequencer.Pause(label, timeOut);
                otherSequencer.Finally().Do(() =>
                {
                    handle.Release();
                });
            });
        }

        public static void DoWaitFor(this ISequencer sequencer, System.Threading.EventWaitHandle waitHandle)
        {
            sequencer.Do(new EventWaitSequencerTask(waitHandle));
        }

        public static void DoWaitForAndClose(this ISequencer sequencer, System.Threading.EventWaitHandle waitHandle)
        {
            // The wait handle is disposed by a later task, after the wait task has finished with
            // it.
            sequencer.DoWaitFor(waitHandle);
            sequencer.DoDispose(waitHandle);
        }

        public static void DoWaitAndDo(this ISequencer sequencer, Time duration, Action action)
        {
            // With a zero duration no wait task is queued.
            if (duration != Time.Zero)
            {
                sequencer.DoWait(duration);
            }
            sequencer.Do(action);
        }

        public static void DoDispose(this ISequencer sequencer, IDisposable disposable)
        {
            sequencer.Do(disposable.Dispose);
        }

        public static void DoRelease(this ISequencer sequencer, IHandle handle)
        {
            sequencer.Label("DoRelease " + handle.Description).Do(() => handle.Release());
        }

        [Obsolete("Use DoWait() and Do()")]
        public static void DoDelayed(this ISequencer sequencer, Time delay, Action action)
        {
            sequencer.DoWait(delay);
            sequencer.Do(action);
        }

        /// <summary>
        /// The returned marker can be targeted with Before, After or SkipTo, and it counts 0 toward
        /// progress.
        /// </summary>
        public static MarkerSequencerTask DoMark(this ISequencer sequencer, string name)
        {
            var markerSequencerTask = new MarkerSequencerTask() { Label = name };
            sequencer.Do(markerSequencerTask);
            return markerSequencerTask;
        }

        public static void DoForceRender(this ISequencer sequencer)
        {
            sequencer.Do(new ForceRenderSequencerTask());
        }

        private static readonly ILogger s_log = LoggerManager.GetLogger<ISequencer>();

        public static void DoWriteLine(this ISequencer sequencer, string format, params object[] arg)
        {
            sequencer.Do(() =>
            {
                s_log.DebugFormat(format, arg);
            });
        }

        public static void Do(this ISequencer sequencer, Action<ISequencer> action)
        {
            if (action == null)
            {
                return;
            }

            sequencer.Do(() =>
            {
                action(sequencer);
            });
        }

        /// <summary>
        /// The marker is queued right after the collecting task. That task then inserts the
        /// ParallelSequencerTask after the marker, so the group runs right behind it even if other
        /// tasks were added meanwhile.
        /// </summary>
        public static void DoParallel(this ISequencer sequencer, Action<ISequencer> action)
        {
            if (action == null)
            {
                return;
            }

            MarkerSequencerTask marker = null;
            sequencer.Do(() =>
            {
                // Tasks given to action are kept in the collected list and placed by their own
                // targets; they are not queued on sequencer.
                var collectingSequencer = new CollectingSequencer(sequencer);
                action(collectingSequencer);

                var parallel = new ParallelSequencerTask(sequencer);
                parallel.Tasks = collectingSequencer.Tasks;
                parallel.Target = Target.After(marker);
                sequencer.Do(parallel);
            });

            marker = sequencer.DoMark("DoParallel");
        }

        /// <summary>
        /// The side sequencer is made at call time with the caller's current context, but action
        /// fills it only when this task runs, and nothing waits for it to finish.
        /// </summary>
        public static void DoSideSequence(this ISequencer sequencer, Action<ISequencer> action)
        {
            if (action == null)
            {
                return;
            }

            var sideSequencer = new Sequencer(sequencer.Name + ".DoSideSequence()");
            sequencer.Do(() =>
            {
                action.Invoke(sideSequencer);
            });
        }

        public static void DoSequence(this ISequencer sequencer, Action<ISequencer> action)
        {
            if (action == null)
            {
                return;
            }

            var subSequencer = new Sequencer(sequencer.Name + ".DoSequence()");
            sequencer.Do(() =>
            {
                action(subSequencer);
            });

            // Unlike DoSideSequence, this holds the sequencer until the sub-sequencer reaches its
            // Final release task.
            sequencer.DoWaitFor(subSequencer, "Waiting for sub-sequence to end");
        }
    }
}
