/*
 * The robots of the players in the battle, by the name the battle shows for each player in upper
 * case (as the offline robots are keyed), as the match (GameTime) holds them: the lobby's robots
 * in a multiplayer battle, the local robot alone in the offline modes.
 */
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.ServiceLayer;

internal sealed class MatchRobotsRequest : InventoryRequest
{
    IServiceAnswer<ReadOnlyDictionary<string, RobotSaveData>> _answer;

    public IServiceRequest SetAnswer(IServiceAnswer<ReadOnlyDictionary<string, RobotSaveData>> answer)
    {
        _answer = answer;
        return this;
    }

    public void Execute()
    {
        Dictionary<string, RobotSaveData> robots = new Dictionary<string, RobotSaveData>();
        foreach (RobotSaveData robot in GameTime.GetRobots())
        {
            robots[robot.GetDisplayName().ToUpper()] = robot;
        }
        if (_answer != null && _answer.succeed != null)
        {
            _answer.succeed(new ReadOnlyDictionary<string, RobotSaveData>(robots));
        }
    }
}
