/*
 * Stand-in for the framework's TaskRoutine (Svelto.Tasks): a restartable coroutine. Start runs
 * the given enumerator (stopping the one it ran before), stepping nested enumerators itself so
 * that Pause, Resume and Stop take effect at any depth; other yield instructions go to the engine.
 */
using System.Collections;
using System.Collections.Generic;

namespace Svelto.Tasks
{
    public class TaskRoutine
    {
        readonly IRunner _runner;

        int _run;
        bool _paused;

        internal TaskRoutine(IRunner runner)
        {
            _runner = runner;
        }

        public TaskRoutine Start(IEnumerator task, bool runNow = false)
        {
            Stop();

            _paused = false;
            _runner.StartCoroutine(Process(task, _run, runNow));

            return this;
        }

        public void Stop()
        {
            _run++;
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Resume()
        {
            _paused = false;
        }

        IEnumerator Process(IEnumerator task, int run, bool runNow)
        {
            if (runNow == false)
            {
                yield return null;
            }

            Stack<IEnumerator> stack = new Stack<IEnumerator>();
            if (task != null)
            {
                stack.Push(task);
            }

            while (stack.Count > 0)
            {
                if (run != _run)
                {
                    yield break;
                }

                if (_paused)
                {
                    yield return null;
                    continue;
                }

                if (Step(stack))
                {
                    yield return stack.Peek().Current;
                }
            }
        }

        /* One step of a stack of nested enumerators: the top one moves on, and is popped when it
           ends; a nested enumerator it yields is pushed. True when it yielded anything else, which
           is then the top's Current. */
        internal static bool Step(Stack<IEnumerator> stack)
        {
            IEnumerator current = stack.Peek();
            if (current.MoveNext() == false)
            {
                stack.Pop();
                return false;
            }

            IEnumerator nested = current.Current as IEnumerator;
            if (nested != null)
            {
                stack.Push(nested);
                return false;
            }

            return true;
        }
    }
}
