/*
 * Pauses or resumes the game by setting Time.timeScale to 0 or 1, and does nothing in multiplayer.
 */
using UnityEngine;

internal sealed class GamePauseHandler : IFlagSetter
{
    public GamePauseHandler()
    {
    }

    public void SetFlag(bool pause)
    {
        if (AppFlags.IsMultiplayer())
        {
            return;
        }

        if (pause)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
}
