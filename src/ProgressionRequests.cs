/*
 * Request contracts of the player's progression: the level, the level table, the total RP earned,
 * the level-up waiting to be shown, the player's stats and the league battle parameters. Each
 * fixes the result its answer receives; those run inside loading task batches are also tasks.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal interface LoadLevelRequest : IAnswerOnComplete<uint[]>, IServiceRequest, ITask
{
}

internal interface LevelUpRequest : IAnswerOnComplete<List<LevelUpData>>, IServiceRequest, ITask
{
}

internal interface TotalRPEarnedRequest : IAnswerOnComplete<uint[]>, IServiceRequest, ITask
{
}

internal interface ILoadPlayerLevelUpRequest : IAnswerOnComplete<LevelUpResponse>, IServiceRequest
{
}

internal interface IPlayerStatsRequest : IAnswerOnComplete<Dictionary<string, List<string>>>, IServiceRequest
{
}

internal interface ILeagueBattleParametersRequest : IAnswerOnComplete<uint[]>, IServiceRequest
{
}

internal interface ILastResultsRequest : IAnswerOnComplete<LastBattleRewards>, IServiceRequest
{
}
