/*
 * Stand-in for the framework's Svelto.Tasks contracts: an abstract task reports when it is done;
 * a task is started with Execute and tells its OnComplete listeners when it ends; a runner
 * starts coroutines.
 */
using System;
using System.Collections;

namespace Svelto.Tasks
{
    public interface IAbstractTask
    {
        bool isDone { get; }
    }

    public interface ITask : IAbstractTask
    {
        void Execute();
        IAbstractTask OnComplete(Action<bool> action);
    }

    public interface IRunner
    {
        void StartCoroutine(IEnumerator task);
    }
}
