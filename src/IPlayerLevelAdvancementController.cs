/*
 * Contract that takes a new experience value and lets listeners subscribe to, or drop, float
 * progress updates on load and on change.
 */
using System;

public interface IPlayerLevelAdvancementController
{
    void UpdatePlayerXP(uint playerRank);

    void OnPlayerLevelProgressLoaded(Action<float> callback);

    void OnPlayerLevelProgressChanged(Action<float> callback);

    void RemovePlayerLevelProgressLoaded(Action<float> callback);

    void RemovePlayerLevelProgressChanged(Action<float> callback);
}
