/*
 * The ranking of the robot being built: listeners hear the ranking and its division whenever it
 * changes (added and removed under two pairs of names), and it can be worked out again from the
 * cubes now in the robot.
 */
using System;

internal interface IAdvancementController
{
    void __n1cea4207b9a91cb84d15455d(Action<float, uint> listener);
    void __n27d579f93743233ad49c3470(Action<float, uint> listener);
    void RegisterOnRobotRankingUpdated(Action<float, uint> listener);
    void UnregisterOnRobotRankingUpdated(Action<float, uint> listener);
    void __n894d7f4c4b579262ec442a43();
}
