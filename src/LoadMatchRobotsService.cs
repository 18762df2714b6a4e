/*
 * The robots of the players in a multiplayer battle, as the game's services give them: the reply
 * is the count, then each player's robot serialized (its owner the player, its rank the player's
 * team). They become the match's robots (GameTime), and the answer is the match's robots by the
 * name the battle shows for each player in upper case, as MatchRobotsRequest gives them.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.DataStructures;
using Svelto.ServiceLayer;

internal sealed class LoadMatchRobotsService : BaseService, InventoryRequest
{
    public LoadMatchRobotsService() : base(ServerOperationCode.LOAD_MACHINE)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ReadOnlyDictionary<string, RobotSaveData>> answer)
    {
        _answer = answer;
        _onSuccessCallback = new MatchRobotsRequest().SetAnswer(answer).Execute;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadMatchRobots");
    }

    protected override void ParseData(Message message)
    {
        List<RobotSaveData> robots = new List<RobotSaveData>();
        for (uint i = 1u; i <= message.GetInt(0); i++)
        {
            robots.Add(new RobotSaveData(message.GetByteArray(i)));
        }
        GameTime.SetRobots(robots);
    }
}
