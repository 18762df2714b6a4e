/*
 * Stand-in for the framework's AsyncTask (Svelto.Tasks): lets a coroutine yield on a task that
 * is already running; it ends when the task is done.
 */
using System.Collections;

namespace Svelto.Tasks
{
    public class AsyncTask : IEnumerator
    {
        readonly IAbstractTask _task;

        public AsyncTask(IAbstractTask task)
        {
            _task = task;
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return _task != null && _task.isDone == false;
        }

        public void Reset()
        {
        }
    }
}
