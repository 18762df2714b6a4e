/*
 * Contract for registering a callback that receives the loaded list of level-up data.
 */
using System;
using System.Collections.Generic;

public interface IPlayerLevelData
{
    void OnLevelDataLoaded(Action<List<LevelUpData>> callback);
}
