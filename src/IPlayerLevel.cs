/*
 * Contract for updating the player level, setting it after load, and adding or removing listeners
 * for live and post-load level changes.
 */
using System;

public interface IPlayerLevel
{
    void UpdatePlayerLevel(uint playerLevel);

    bool SetPlayerLevelAfterLoad(uint playerLevel);

    void OnPlayerLevelChanged(Action<uint> callback);

    void UnregisterOnPlayerLevelChanged(Action<uint> callback);

    void OnPlayerLevelChangedAfterLoading(Action<uint> callback);

    void UnregisterOnPlayerLevelChangedAfterLoading(Action<uint> callback);
}
