/*
 * Lives on the Steam object that SteamManager keeps across scenes once the user is logged on to
 * Steam: it runs Steam's callbacks every frame and shuts the Steam API down when the game quits.
 */
using Steamworks;
using UnityEngine;

internal sealed class SteamCore : MonoBehaviour
{
    private void Update()
    {
        SteamAPI.RunCallbacks();
    }

    private void OnApplicationQuit()
    {
        SteamAPI.Shutdown();
    }
}
