/*
 * The ranking of the robot being built: listeners hear the ranking and its division whenever it
 * changes, and it can be worked out again from the
 * cubes now in the robot.
 */
using System;

internal interface IAdvancementController
{
    void RegisterOnRobotRankingUpdated(Action<float, uint> listener);
    void UnregisterOnRobotRankingUpdated(Action<float, uint> listener);
    void RecalculateRanking();
}
