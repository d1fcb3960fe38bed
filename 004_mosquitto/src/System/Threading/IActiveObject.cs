/*
 * Declares an active-object contract: start and stop, and queue actions, actions with a callback,
 * or tasks, each with an optional delay.
 */
using System;
using System.Threading.Tasks;

namespace System.Threading
{
    public interface IActiveObject
    {
        void Start();
        void Stop();
        void Enqueue(Action action, int delay = 0);
        void Enqueue(Action action, Action callback, int delay = 0);
        void Enqueue(Task task, int delay = 0);
    }
}
