/*
 * Schedules a respawn three seconds after a new stage starts, or after the state changes to a
 * player slot. Both the state and stage listeners on the button service start RefreshAfterDelay,
 * which counts frame time down and then builds and executes a RespawnCommand.
 */
using System;
using System.Collections;
using Svelto.Context;
using Svelto.IoC;
using UnityEngine;

sealed class DelayedRefreshBehaviour : ComponentBase2, IDependencyReceiver, IWaitForFrameworkDestruction
{
    event Action<int, bool> OnCountUpdated;
    [Inject]
    internal ICommandFactory ObjectFactory { private get; set; }
    [Inject]
    internal ButtonService FrameEvents { private get; set; }
    [Inject]
    internal TargetAssignments CubeRules { private get; set; }

    public void OnDependenciesInjected()
    {
        FrameEvents.AddStateAction(OnStateChanged);
        FrameEvents.RegisterNewStageListener(OnNewStage);
    }

    void OnNewStage()
    {
        TaskRunner.Instance.Run(RefreshAfterDelay(3f, CubeRules.GetPlayerSlot()), true);
    }

    /// <summary>
    /// Unhooks OnStateChanged from the button service when the framework is torn down.
    /// </summary>
    public void OnFrameworkDestroyed()
    {
        FrameEvents.RemoveStateAction(OnStateChanged);
        FrameEvents.RegisterNewStageListener(OnNewStage);
    }

    public void AddIntBoolListener(Action<int, bool> handler)
    {
        // Handlers combine as a multicast delegate, so adding the same handler twice subscribes it
        // twice, and each removal takes off one instance.
        OnCountUpdated += handler;
    }

    public void RemoveIntBoolListener(Action<int, bool> handler)
    {
        OnCountUpdated -= handler;
    }

    void OnStateChanged(int newState, int oldState)
    {
        if (CubeRules.IsPlayerSlot(newState))
        {
            TaskRunner.Instance.Run(RefreshAfterDelay(3f, oldState), true);
        }
    }

    IEnumerator RefreshAfterDelay(float delay, int slot)
    {
        // Each pass subtracts the frame's deltaTime and yields for one frame; at 60 frames per
        // second, a 3-second delay takes about 180 frames. Separate triggers run separate
        // countdowns, so two triggers produce two respawn commands.
        while ((delay -= Time.deltaTime) > 0)
        {
            yield return null;
        }
        RespawnCommand command = ObjectFactory.Build<RespawnCommand>();
        command.Execute();
    }
}
