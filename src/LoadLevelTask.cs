/*
 * Wraps an asynchronous scene load as a task that can be polled.
 */
using System;

using Svelto.Tasks;
using UnityEngine;

public sealed class LoadLevelTask : IAbstractTask, ITask
{
    private AsyncOperation asyncOp;
    private string levelToLoad;

    public LoadLevelTask(string levelToLoad)
    {
        this.levelToLoad = levelToLoad;
    }

    /// <summary>
    /// Completion callbacks are not supported and this throws, so callers must poll isDone.
    /// </summary>
    public IAbstractTask OnComplete(Action<bool> completed)
    {
        throw new System.Exception("Not supported");
    }

    public bool isDone
    {
        // Stays false until Execute has started the load.
        get { return asyncOp != null && asyncOp.isDone; }
    }

    public float progress
    {
        get
        {
            var percentage = 0f;
            if(asyncOp != null)
            {
                percentage = asyncOp.progress;
            }
            return percentage;
        }
    }

    public void Execute()
    {
        // Starts loading the scene by name. Progress and isDone are read from the returned
        // operation.
        asyncOp = Application.LoadLevelAsync(levelToLoad);
    }

}
