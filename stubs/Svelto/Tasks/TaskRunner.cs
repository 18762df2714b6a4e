/*
 * Stand-in for the framework's TaskRunner: runs enumerators as coroutines of the engine through
 * the project's CoroutineRunner, which puts a hidden RunnerBehaviour on its own object and logs
 * what a task throws. Run starts a task at once (runNow) or on the next frame; CreateTask gives a
 * routine that can be started, paused, resumed and stopped. It is in the global namespace because
 * much of the code names it without a using of Svelto.Tasks.
 */
using System;
using System.Collections;
using Svelto.Tasks;

public sealed class TaskRunner
{
    static TaskRunner _instance;

    readonly IRunner _runner;

    TaskRunner()
    {
        _runner = CreateProjectRunner();
    }

    public static TaskRunner Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TaskRunner();
            }

            return _instance;
        }
    }

    public void Run(IEnumerator task, bool runNow = false)
    {
        if (task == null)
        {
            return;
        }

        _runner.StartCoroutine(runNow ? task : StartNextFrame(task));
    }

    public TaskRoutine CreateTask()
    {
        return new TaskRoutine(_runner);
    }

    static IEnumerator StartNextFrame(IEnumerator task)
    {
        yield return null;
        yield return task;
    }

    // The project's CoroutineRunner is found by name, so that this stand-in compiles whether
    // or not that file of the project does (it depends on others of the project's classes).
    static IRunner CreateProjectRunner()
    {
        Type runnerType = typeof(TaskRunner).Assembly.GetType("CoroutineRunner");
        if (runnerType == null || typeof(IRunner).IsAssignableFrom(runnerType) == false)
        {
            throw new InvalidOperationException("Svelto.Tasks: the project's CoroutineRunner is missing");
        }

        return (IRunner)Activator.CreateInstance(runnerType, true);
    }
}
