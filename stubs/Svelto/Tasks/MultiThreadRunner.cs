/*
 * Stand-in for the framework's MultiThreadRunner (Svelto.Tasks): runs each enumerator it is
 * given on a background thread of its own, stepping nested enumerators, until the enumerator ends
 * or StopAllCoroutines is called. A yield hands the processor to other threads before the next
 * step; what a task throws is logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Svelto.Tasks
{
    public sealed class MultiThreadRunner
    {
        int _run;

        public void StartCoroutine(IEnumerator task)
        {
            int run = Volatile.Read(ref _run);

            Thread thread = new Thread(() => Process(task, run));
            thread.IsBackground = true;
            thread.Name = "MultiThreadRunner";
            thread.Start();
        }

        public void StopAllCoroutines()
        {
            Interlocked.Increment(ref _run);
        }

        void Process(IEnumerator task, int run)
        {
            Stack<IEnumerator> stack = new Stack<IEnumerator>();
            stack.Push(task);

            try
            {
                while (stack.Count > 0 && Volatile.Read(ref _run) == run)
                {
                    if (TaskRoutine.Step(stack))
                    {
                        Thread.Yield();
                    }
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
