/*
 * Asks the PlayerIO services room whether the player has gone up a level since the garage last
 * showed it. The reply gives that flag, the new level, the experience earned and the CPU the level
 * adds; the answer receives them as a LevelUpResponse.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class LoadPlayerLevelUpService : BaseService, ILoadPlayerLevelUpRequest
{
    public LoadPlayerLevelUpService() : base(ServerOperationCode.LOAD_PLAYER_LEVEL_UP_REQUEST)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<LevelUpResponse> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadPlayerLevelUp");
    }

    protected override void ParseData(Message message)
    {
        LevelUpResponse response;
        response.haveData = message.GetBoolean(0);
        response.level = message.GetUInt(1);
        response.experience = message.GetUInt(2);
        response.cpu = message.GetUInt(3);

        _onSuccessCallback = () =>
        {
            IServiceAnswer<LevelUpResponse> answer = _answer as IServiceAnswer<LevelUpResponse>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(response);
            }
        };
    }
}
