/*
 * A task queue worked off one task at a time by a background Task that waits on a pause event
 * before each task. Do inserts each task at the index its Target picks and starts the worker when
 * idle. Pause hands out handles that keep the event reset until every one is released, or until a
 * timeout forces them all free. A task stays current after Execute returns, so a Pause taken while
 * it runs is tied to it and SkipMatching or SkipTo can release it. Queue and handle state is
 * guarded by _lock, and the static events are posted to the context when raised from another
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Fluid.Common;
using Fluid.Logging;
using Fluid.Timing;

namespace Fluid.Sequencing
{
    public class Sequencer : ISequencer
    {
        private static readonly ILogger s_log = LoggerManager.GetLogger<Sequencer>();
        /// <summary>
        /// Guards _tasks, _pauseHandles, _currentTask and _processing. Log and RemainingTaskCount
        /// take it again while callers hold it, which works because C# locks are reentrant.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Signalled means not paused. It starts signalled so tasks run at once, is reset by Pause,
        /// and is set again only when the last handle is released.
        /// </summary>
        private readonly ManualResetEvent _pauseEvent = new ManualResetEvent(true);
        private readonly List<IHandle> _pauseHandles = new List<IHandle>();
        private readonly List<SequencerTask> _tasks = new List<SequencerTask>();
        /// <summary>
        /// Set under the lock when a worker starts and cleared under the lock when that worker
        /// finds the queue empty, so only one worker dequeues at a time.
        /// </summary>
        private bool _processing;
        protected readonly SynchronizationContext _synchronizationContext;
        private volatile bool _isPaused;
        private TimeSpan? _nextTimeOut;

        /// <summary>
        /// The sequencer will try to process its tasks in the same thread that was current
        /// during the construction of the sequencer. Note that you can also pass a 
        /// synchronization context to the sequencer constructor, which is useful for example
        /// when constructing sequencers in context-less servers.
        /// </summary>
        public Sequencer()
            : this(SynchronizationContext.Current)
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// If pause(timeOut) is called without parameters, this is the time used to auto-release the pause.
        /// Use this to avoid unwanted hangups.
        /// </summary>
        public TimeSpan DefaultTimeOut { get; set; }

        public Sequencer(SynchronizationContext synchronizationContext)
        {
            _synchronizationContext = synchronizationContext;
            DefaultTimeOut = TimeSpan.FromSeconds(60);
        }

        public Sequencer(string name) : this()
        {
            Name = name;
        }

        public Sequencer(SynchronizationContext synchronizationContext, string name) : this(synchronizationContext)
        {
            Name = name;
        }

        /// <summary>
        /// Every call adds a new handle, even while already paused, and the pause lasts until all
        /// handles are released. The handle's release callback needs the handle itself, so it is
        /// built through a Wrapper that is filled in afterwards. Example: two Pause calls give two
        /// handles; releasing one logs "1 remaining" and the worker stays blocked.
        /// </summary>
        public virtual IHandle Pause(string description = null, Time? timeOut = null)
        {
            lock (_lock)
            {
                if (!_isPaused)
                {
                    RaisePaused();
                    _isPaused = true;
                }

                var handleWrapper = new Wrapper<IHandle>();
                var handle = new Handle(() => Release(handleWrapper.Value), description);
                handleWrapper.Value = handle;
                _pauseHandles.Add(handle);
                // Only the latest handle is remembered on the running task; SkipMatching and
                // SkipTo release that one.
                if (_currentTask != null)
                {
                    _currentTask.Handle = handle;
                }

                _nextTimeOut = timeOut;

                _pauseEvent.Reset();
                Log(StringExtension.Formatted("Paused with handle '{0}' ({1} total)", description, _pauseHandles.Count));

                return handle;
            }
        }

        /// <summary>
        /// Runs from a handle's release callback. When the last handle is removed, it sets the
        /// event so the worker moves on, and then raises Resumed.
        /// </summary>
        private void Release(IHandle handle)
        {
            lock (_lock)
            {
                _pauseHandles.Remove(handle);
                Log(StringExtension.Formatted("Handle '{0}' released ({1} remaining)", handle.Description, _pauseHandles.Count));
                if (_pauseHandles.Count == 0)
                {
                    _pauseEvent.Set();
                    _isPaused = false;
                    RaiseResumed();
                }
            }
        }

        /// <summary>
        /// The index comes from the task's Target, applied to the current waiting list. The total
        /// restarts with this task when the waiting list was empty before this insert; the running
        /// task is not in that list. Example: a task with CountValue 1 followed by a marker (0),
        /// both added to an empty list before the worker takes either, give a total of 1.
        /// </summary>
        public virtual void Do(SequencerTask sequencerTask)
        {
            lock (_lock)
            {
                _tasks.Insert(sequencerTask.Target.GetInsertionIndex(_tasks), sequencerTask);

                // A worker started here cannot dequeue until this lock is released, so the count
                // below is updated first.
                StartOrResumeProcessing();

                if (_tasks.Count == 1)
                {
                    _totalTaskCount = sequencerTask.CountValue;
                }
                else
                {
                    _totalTaskCount += sequencerTask.CountValue;
                }
                RaiseTaskAdded(sequencerTask);
            }
        }

        /// <summary>
        /// Removes matching waiting tasks anywhere in the list, working on a copied list so the
        /// loop never edits what it enumerates. The running task and its pauses are left as they
        /// are.
        /// </summary>
        public virtual void RemoveMatching(Predicate<SequencerTask> predicate)
        {
            lock (_lock)
            {
                foreach (var task in _tasks.Where(t => predicate(t)).ToList())
                {
                    _tasks.Remove(task);
                    RaiseTaskRemoved(task);
                }
            }
        }

        /// <summary>
        /// Drop the matching tasks at the head of the queue, releasing the running task's pause if
        /// it matches, and then resume normal (paused) processing
        /// </summary>
        /// <param name="predicate">Predicate that has to be true to skip</param>
        public virtual void SkipMatching(Predicate<SequencerTask> predicate)
        {
            lock (_lock)
            {
                // Other handles, if any exist, still keep the sequencer paused.
                if (_currentTask != null && predicate(_currentTask) && _currentTask.Handle != null)
                {
                    _currentTask.Handle.Release();
                }

                // Stops at the first non-matching task, so matches further back stay queued.
                // Example: with Wait, Wait, Action, Wait queued, SkipWait drops the first two
                // only.
                while (_tasks.Count > 0 && predicate(_tasks[0]))
                {
                    var task = _tasks[0];
                    _tasks.RemoveAt(0);
                    RaiseTaskRemoved(task);
                }

                StartOrResumeProcessing();
            }
        }

        /// <summary>
        /// Drop all tasks until the first match of the predicate is reached. From then
        /// on resume normal (paused) processing.
        /// </summary>
        /// <param name="predicate">Predicate that has to be true to execute</param>
        public virtual void SkipTo(Predicate<SequencerTask> predicate)
        {
            lock (_lock)
            {
                // The running task is checked first, so skipping to it, or to a task that matches
                // nothing, changes nothing.
                var task = (_currentTask != null && predicate(_currentTask))
                           ? _currentTask
                           : _tasks.FirstOrDefault(t => predicate(t));

                if (task == null || task == _currentTask)
                {
                    return;
                }

                if (_currentTask != null && _currentTask.Handle != null)
                {
                    _currentTask.Handle.Release();
                }

                // The target stays at the head and runs next once the pause event is set.
                while (_tasks.Count > 0 && _tasks[0] != task)
                {
                    var top = _tasks[0];
                    _tasks.RemoveAt(0);
                    RaiseTaskRemoved(top);
                }

                StartOrResumeProcessing();
            }
        }

        /// <summary>
        /// Always called with _lock held. It starts a worker only when none is running, and
        /// Task.Run takes the queue off the caller's thread.
        /// </summary>
        private void StartOrResumeProcessing()
        {
            if (!_processing)
            {
                _processing = true;
                Task.Run(ProcessQueue);
                Log("Started processing tasks");
            }
        }

        /// <summary>
        /// The worker waits for the pause event, takes the head task under the lock, and then runs
        /// it outside the lock, so Do, Pause and the skip methods can be called while it runs,
        /// including by the task itself. It clears _processing in the same lock that finds the
        /// queue empty, so a later Do starts a new worker.
        /// </summary>
        private async Task ProcessQueue()
        {
            SequencerTask lastTask = null;
            while (_processing)
            {
                // A Pause with no timeout waits DefaultTimeOut, 60 s unless changed. On a timeout
                // every handle is force-released and the loop carries on with the next task.
                if (!_pauseEvent.WaitOne(_nextTimeOut ?? DefaultTimeOut))
                {
                    TimeOut();
                }

                SequencerTask nextTask;
                lock (_lock)
                {
                    nextTask = DequeueTask();
                    if (nextTask == null)
                    {
                        _processing = false;
                        // The last task is finished too, so it is no longer current.
                        lastTask = _currentTask;
                        _currentTask = null;
                        break;
                    }
                }

                // A failing task is logged and the queue goes on with the next one.
                try
                {
                    ProcessTask(nextTask);
                }
                catch (Exception e)
                {
                    Log(StringExtension.Formatted("Task '{0}' failed: {1}", nextTask, e), error: true);
                }
            }
            // The last task, cleared from _currentTask in the loop, is reported here.
            // AllTasksCompleted is raised even when no task ran.
            if (lastTask != null)
            {
                Log(StringExtension.Formatted("Finished processing task '{0}'", lastTask));
                RaiseTaskRemoved(lastTask);
                RaiseTaskCompleted(lastTask);
            }
            RaiseAllTasksCompleted();
            Log("Stopped processing tasks");
        }

        /// <summary>
        /// The previous task is reported finished only when the next starts (or the queue runs
        /// empty), so it stays current while it is paused.
        /// </summary>
        private void ProcessTask(SequencerTask nextTask)
        {
            if (_currentTask != null)
            {
                Log(StringExtension.Formatted("Finished processing task '{0}'", _currentTask));
                RaiseTaskRemoved(_currentTask);

                RaiseTaskCompleted(_currentTask);
                _currentTask = null;
            }

            _currentTask = nextTask;
            Log(StringExtension.Formatted("Processing task '{0}'", _currentTask));
            RaiseTaskStarted(_currentTask);
            ExecuteTask(_currentTask);
        }

        private SequencerTask DequeueTask()
        {
            if (_tasks.Count == 0) return null;

            var result = _tasks[0];
            _tasks.RemoveAt(0);
            return result;
        }

        /// <summary>
        /// Executes a sequencer task.
        /// </summary>
        /// <param name="task">The sequencer task to execute</param>
        protected virtual void ExecuteTask(SequencerTask task)
        {
            // Override point for running a task; the base passes this sequencer's context so
            // foreground tasks can post to it.
            task.Execute(_synchronizationContext);
        }

        /// <summary>
        /// Takes the lock as Pause and Release do; copies the handle list because each Release
        /// removes from it.
        /// </summary>
        private void TimeOut()
        {
            lock (_lock)
            {
                var handleNames = _pauseHandles.Select(h => "'" + h + "'").ToDelimitedString(", ");

                foreach (var handle in _pauseHandles.ToList())
                {
                    // Each release goes through Release, which takes _lock again and, on the last
                    // handle, sets the event and raises Resumed.
                    handle.Release();
                }

                Log(StringExtension.Formatted("Pause has timed out after {0} seconds. Handles have been force-released: '{1}'", DefaultTimeOut.TotalSeconds, handleNames), error: true);
            }
        }

        /// <summary>
        /// The events are static, so subscribers hear from every Sequencer; the sender and the
        /// Sequencer in the args tell the sources apart.
        /// </summary>
        public static event TaskEventHandler TaskAdded;

        private void RaiseTaskAdded(SequencerTask sequencerTask)
        {
            RaiseEvent(TaskAdded, sequencerTask);
        }

        public static event TaskEventHandler TaskStarted;

        private void RaiseTaskStarted(SequencerTask sequencerTask)
        {
            RaiseEvent(TaskStarted, sequencerTask);
        }

        public static event TaskEventHandler TaskRemoved;

        private void RaiseTaskRemoved(SequencerTask sequencerTask)
        {
            RaiseEvent(TaskRemoved, sequencerTask);
        }

        public static event TaskEventHandler TaskCompleted;

        private void RaiseTaskCompleted(SequencerTask sequencerTask)
        {
            RaiseEvent(TaskCompleted, sequencerTask);
        }

        public static event TaskEventHandler AllTasksCompleted;

        /// <summary>
        /// Sums CountValue over the waiting tasks plus the running one, so markers (0) add nothing.
        /// Example: a running task worth 1 with 1, 0, 1 queued gives 3.
        /// </summary>
        private int RemainingTaskCount
        {
            get
            {
                lock (_lock)
                {
                    var currentCount = _currentTask != null ? _currentTask.CountValue : 0;
                    return _tasks.Sum(t => t.CountValue) + currentCount;
                }
            }
        }

        private int _totalTaskCount = 0;
        /// <summary>
        /// The running task, or the last one run and not yet reported finished; null when idle.
        /// </summary>
        private SequencerTask _currentTask;

        private void RaiseAllTasksCompleted()
        {
            RaiseEvent(AllTasksCompleted, null);
        }

        public static event TaskEventHandler Paused;

        private void RaisePaused()
        {
            RaiseEvent(Paused, null);
        }

        public static event TaskEventHandler Resumed;

        private void RaiseResumed()
        {
            RaiseEvent(Resumed, null);
        }

        /// <summary>
        /// Returns before building args when there are no subscribers. The counts are captured when
        /// the event is raised. On another thread the handler is posted to the sequencer's context
        /// and runs later; on that context's thread it runs inline.
        /// </summary>
        private void RaiseEvent(TaskEventHandler handler, SequencerTask sequencerTask)
        {
            if (handler == null) return;

            var args = new SequencerTaskEventArgs(this, sequencerTask, RemainingTaskCount, _totalTaskCount);
            if (_synchronizationContext != SynchronizationContext.Current)
            {
                _synchronizationContext.Post(o => handler.Invoke(this, args), null);
            }
            else
            {
                handler.Invoke(this, args);
            }
        }

        private void Log(string message, bool error = false)
        {
            lock (_lock)
            {
                var finalMessage = StringExtension.Formatted("Sequencer '{0}' ({1} tasks) - {2}", Name, _tasks.Count, message);
                if (error)
                {
                    s_log.Error(finalMessage);
                }
                else
                {
                    s_log.Debug(finalMessage);
                }
            }
        }
    }
}
