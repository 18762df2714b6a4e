/*
 * Stand-in for the framework's task collections (Svelto.Tasks): lists of enumerators, tasks
 * (started with Execute and finished when done) and other collections. A serial collection runs
 * them one after the other, a parallel one runs them all at once as coroutines of the engine;
 * each tells onComplete when all have ended. GetEnumerator gives the enumerator to run.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Svelto.Tasks
{
    public abstract class TaskCollection : IEnumerable
    {
        readonly List<object> _tasks = new List<object>();

        public event Action onComplete;

        public void Add(IEnumerator enumerator)
        {
            _tasks.Add(enumerator);
        }

        public void Add(IEnumerable enumerable)
        {
            _tasks.Add(enumerable);
        }

        public void Add(ITask task)
        {
            _tasks.Add(task);
        }

        public IEnumerator GetEnumerator()
        {
            return Run(_tasks.ToArray());
        }

        protected abstract IEnumerator RunTasks(IEnumerator[] tasks);

        IEnumerator Run(object[] tasks)
        {
            IEnumerator[] enumerators = new IEnumerator[tasks.Length];
            for (int i = 0; i < tasks.Length; i++)
            {
                enumerators[i] = ToEnumerator(tasks[i]);
            }

            yield return RunTasks(enumerators);

            if (onComplete != null)
            {
                onComplete();
            }
        }

        static IEnumerator ToEnumerator(object task)
        {
            ITask asTask = task as ITask;
            if (asTask != null)
            {
                return RunTask(asTask);
            }

            IEnumerable enumerable = task as IEnumerable;
            if (enumerable != null)
            {
                return enumerable.GetEnumerator();
            }

            return (IEnumerator)task;
        }

        static IEnumerator RunTask(ITask task)
        {
            bool completed = false;
            task.OnComplete(result => completed = true);
            task.Execute();

            while (completed == false && task.isDone == false)
            {
                yield return null;
            }
        }
    }

    public class SerialTaskCollection : TaskCollection
    {
        protected override IEnumerator RunTasks(IEnumerator[] tasks)
        {
            for (int i = 0; i < tasks.Length; i++)
            {
                if (tasks[i] != null)
                {
                    yield return tasks[i];
                }
            }
        }
    }

    public class ParallelTaskCollection : TaskCollection
    {
        protected override IEnumerator RunTasks(IEnumerator[] tasks)
        {
            int running = 0;
            for (int i = 0; i < tasks.Length; i++)
            {
                if (tasks[i] != null)
                {
                    running++;
                    TaskRunner.Instance.Run(RunToEnd(tasks[i], () => running--), true);
                }
            }

            while (running > 0)
            {
                yield return null;
            }
        }

        static IEnumerator RunToEnd(IEnumerator task, Action onEnd)
        {
            yield return task;

            onEnd();
        }
    }
}
