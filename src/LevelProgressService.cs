/*
 * Takes in a level-up the server reported: brings the player's level and total experience up to
 * it, so that every level display follows, and then calls back.
 */
using System;
using Svelto.IoC;

internal sealed class LevelProgressService
{
    [Inject]
    public IPlayerLevel PlayerLevel { private get; set; }

    [Inject]
    public ITotalRPEarned TotalRpEarned { private get; set; }

    public void RegisterLevelUp(uint level, uint experience, Action onRegistered)
    {
        TotalRpEarned.UpdateTotalRPEarned(experience);
        PlayerLevel.UpdatePlayerLevel(level);
        onRegistered();
    }
}
