// C# Implementation of an Active Object Pattern Queue
// See http://en.wikipedia.org/wiki/Active_object
// See http://msdn.microsoft.com/en-us/library/dd267312.aspx
// See http://msdn.microsoft.com/en-us/library/dd460724.aspx

using System.Collections.Concurrent;
using System.Diagnostics;
using System.Timers;

namespace System.Threading
{
    /// <summary>
    /// Runs queued tasks one at a time on a single continuation chain, so work posted from any
    /// thread executes in order without overlapping. Start must be called before Stop, because only
    /// Start creates the completion signal that Stop waits on.
    /// </summary>
    public class ActiveObject : IActiveObject
    {
        /// <summary>
        /// Unbounded and first-in first-out by default. A null entry is the stop marker, not a
        /// task.
        /// </summary>
        private readonly BlockingCollection<Tasks.Task> _blockingCollection =
            new BlockingCollection<Tasks.Task>();

        private readonly string _name = string.Empty;
        private Tasks.Task _task;
        private Tasks.TaskCompletionSource<bool> _done;
        private Tasks.TaskFactory _factory;

        public ActiveObject(string name)
        {
            _name = name;
            _factory = new Tasks.TaskFactory();
        }

        public ActiveObject(string name, Tasks.TaskScheduler schedular)
        {
            _name = name;
            _factory = new Tasks.TaskFactory(schedular);
        }

        #region IActiveObject Members

        public void Enqueue(Action action, Action callback, int delay = 0)
        {
            var task = new Tasks.Task(action);
            // The callback continuation is attached before queuing. It runs once the action
            // finishes, whether the action succeeded or threw.
            task.ContinueWith(t => callback());
            EnqueueTask(task, delay);
        }

        public void Enqueue(Action action, int delay = 0)
        {
            Enqueue(new Tasks.Task(action), delay);
        }

        public void Enqueue(Tasks.Task task, int delay = 0)
        {
            EnqueueTask(task, delay);
        }

        public void Start()
        {
            TaskAction();
        }

        public void Stop()
        {
            // Queued behind the work already in the collection, so that work runs before the
            // worker reaches the marker.
            Enqueue((Tasks.Task) null);
            _done.Task.Wait();
        }

        #endregion

        private void TaskAction()
        {
            Debug.WriteLine(string.Format("{0} AO started", _name));

            var done = new Tasks.TaskCompletionSource<bool>();
            _done = done;

            Action<Tasks.Task> recursive = null;
            // Each step blocks in Take until an item arrives, runs it on the current thread, then
            // chains the next step as a continuation. A null item completes done and ends the
            // chain.
            recursive = acedent =>
            {
                if (!_blockingCollection.IsCompleted)
                {
                    Tasks.Task task = _blockingCollection.Take();
                    if (task != null)
                    {
                        task.RunSynchronously();
                        acedent.ContinueWith(recursive);
                    }
                    else
                    {
                        done.TrySetResult(true);
                    }
                }
            };

            // An empty starter task gives the first step an antecedent to continue from.
            _task = _factory.StartNew(() => { }).ContinueWith(recursive);
        }

        private void EnqueueTask(Tasks.Task task, int delay)
        {
            // A one-shot timer adds the task after delay milliseconds, so delayed tasks join the
            // queue when their timers fire, not in call order.
            if (delay > 0)
            {
                var t = new System.Timers.Timer {AutoReset = false, Interval = delay};
                t.Elapsed += (s, e) => _blockingCollection.TryAdd(task);
                t.Enabled = true;
            }
            else
            {
                _blockingCollection.TryAdd(task);
            }
        }
    }
}
