/*
 * The lobby's loading bar: it fills as the players' machines are built and is full when the lobby
 * is ready.
 */
using UnityEngine;

public sealed class LobbyProgressBar : MonoBehaviour
{
    public UISprite bar;

    int _loaded;

    public float progress { get; private set; }

    /// <summary>
    /// Follows the machines the store builds.
    /// </summary>
    internal void FollowMachines(MachineStore machines)
    {
        machines.AddItemListener(OnMachineLoaded);
    }

    /// <summary>
    /// The lobby is ready: the bar is full.
    /// </summary>
    internal void SetFull()
    {
        SetProgress(1f);
    }

    void OnMachineLoaded()
    {
        _loaded++;
        SetProgress((float)_loaded / Mathf.Max(1, GameTime.GetRobots().Count));
    }

    void SetProgress(float value)
    {
        progress = value;
        if (bar != null)
        {
            bar.fillAmount = value;
        }
    }
}
