/*
 * Runs enumerators as Unity coroutines on a hidden GameObject that is created on the first start.
 * Each enumerator is wrapped so that an exception thrown while advancing it is logged and ends
 * only that coroutine. The paused and stopped flags are exposed to callers. This class clears both
 * on every start and sets stopped in Stop, but it does not act on either flag itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Svelto.Tasks;

sealed class CoroutineRunner : IRunner
{
    RunnerBehaviour _runnerBehaviour;
    bool _isPaused;
    bool _mStopped;

    public CoroutineRunner()
    {
    }

    public bool paused
    {
        get
        {
            return _isPaused;
        }
        set
        {
            _isPaused = value;
        }
    }

    private void StoppingCoroutines(bool stopped)
    {
        _mStopped = stopped;
    }

    public bool stopped
    {
        get
        {
            return _mStopped;
        }
    }

    private void CreateDedicatedGameObject(string name)
    {
        GameObject go = new GameObject(name);

        go.hideFlags = HideFlags.HideInHierarchy;
        // A freshly constructed GameObject carries only a Transform, so this lookup returns null
        // and the component is then added.
        if ((_runnerBehaviour = go.GetComponent<RunnerBehaviour>()) == null)
        {
            _runnerBehaviour = go.AddComponent<RunnerBehaviour>();
        }
        paused = false;
        StoppingCoroutines(false);
    }

    /// <summary>
    /// Requires an earlier StartCoroutine, because the behaviour field is only assigned when the
    /// first start creates the host object.
    /// </summary>
    public void StopAllCoroutines()
    {
        Stop();

        _runnerBehaviour.StopAllCoroutines();
    }

    public void Stop()
    {
        StoppingCoroutines(true);
    }

    public void StartCoroutine(IEnumerator enumerator)
    {
        // Once the application is quitting, no coroutine is started and no host object is created.
        if (RunnerBehaviour.isQuitting)
            return;

        StoppingCoroutines(false);
        paused = false;

        if (_runnerBehaviour == null)
        {
            CreateDedicatedGameObject("BackgroundRunner");
        }

        // Re-enables the host object and its component in case either was disabled, because Unity
        // will not start coroutines on an inactive object.
        _runnerBehaviour.gameObject.SetActive(true);
        _runnerBehaviour.enabled = true;
        _runnerBehaviour.StartCoroutine(HandleException(enumerator));
    }

    IEnumerator HandleException(IEnumerator enumerator)
    {
        while (true)
        {
            object current;
            // Only MoveNext sits inside the try, because C# forbids yield return inside a try
            // block that has a catch. The yielded value is read after the block and passed on, so
            // Unity still receives whatever the inner enumerator yields.
            try
            {
                if (enumerator.MoveNext() == false)
                {
                    break;
                }
            }
            catch (Exception e)
            {
                // The caught exception is kept as the inner exception of the logged failure. The
                // yield break then ends the wrapper, so the inner enumerator is not advanced
                // again.
                string ex_message = "HandleException in TaskRunner: " + e.Message;
                CoroutineFailure ex_w = new CoroutineFailure(ex_message, e);
                UnityEngine.Debug.LogException(ex_w);
                yield break;
            }
            current = enumerator.Current;
            yield return current;
        }
    }
}
