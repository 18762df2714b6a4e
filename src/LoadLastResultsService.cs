/*
 * Loads from the PlayerIO services room what the player earned in the last battle. The reply
 * starts with whether there is anything to show; the answer then receives the rewards, or null.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class LoadLastResultsService : BaseService, ILastResultsRequest
{
    public LoadLastResultsService() : base(ServerOperationCode.LOAD_LAST_RESULTS)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<LastBattleRewards> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadLastResults");
    }

    protected override void ParseData(Message message)
    {
        LastBattleRewards rewards = null;
        if (message.GetBoolean(0))
        {
            uint index = 1;
            rewards = new LastBattleRewards();
            rewards.result = (ResultType)message.GetInt(index++);
            rewards.levelRewardPoints = message.GetUInt(index++);
            rewards.completedGoalsReward = message.GetUInt(index++);
            rewards.repairReward = message.GetUInt(index++);
            rewards.defendingReward = message.GetUInt(index++);
            rewards.protectReward = message.GetUInt(index++);
            rewards.killsReward = message.GetUInt(index++);
            rewards.assistReward = message.GetUInt(index++);
            rewards.upkeepReward = message.GetUInt(index++);
            rewards.scoutReward = message.GetUInt(index++);
            rewards.spotBonus = message.GetUInt(index++);
            rewards.winReward = message.GetUInt(index++);
            rewards.underdogBonus = message.GetFloat(index++);
            rewards.isFirstMatch = message.GetBoolean(index++);
            rewards.isRanked = message.GetBoolean(index++);
            int premiumUsers = message.GetInt(index++);
            for (int i = 0; i < premiumUsers; i++)
            {
                rewards.premiumUsers.Add(message.GetString(index++));
            }
            rewards.currentTier = message.GetString(index++);
            rewards.kipContribution = message.GetUInt(index++);
            rewards.gameMode = (GameModeType)message.GetInt(index++);
            rewards.standardRp = message.GetUInt(index++);
            rewards.premiumRp = message.GetUInt(index++);
            rewards.standardXp = message.GetUInt(index++);
            rewards.premiumXp = message.GetUInt(index++);
        }

        _onSuccessCallback = () =>
        {
            IServiceAnswer<LastBattleRewards> answer = _answer as IServiceAnswer<LastBattleRewards>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(rewards);
            }
        };
    }
}
