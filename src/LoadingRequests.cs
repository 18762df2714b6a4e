/*
 * Request contracts of the game data loaded after login (LoadingSequence): the cube catalogue,
 * cube stats, special items, tech tree, premium products, progression and income tables, tier
 * data, remote data, requirements, overclocker levels and the player's unlocked items. Each fixes
 * the result its answer receives; all run inside the loading batches, so all are tasks too. (The
 * tech tree and premium products contracts stand beside their services.)
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal interface ProfileRequest : IAnswerOnComplete<ProfileData>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface CubeTypeRequest : IAnswerOnComplete<Dictionary<CubeTypeID, CubeTypeStats>>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface ItemDataRequest : IAnswerOnComplete<Dictionary<uint, ItemData>>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface IPhotonOperation : IAnswerOnComplete<ProgressionData>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface ResearchRequest : IAnswerOnComplete<ResearchData>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface MarketRequest : IAnswerOnComplete<SampleBuffers>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface FetchDataRequest : IAnswerOnComplete<UintPair>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface ClanRequest : IAnswerOnComplete<FloatValue>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface ShopRequest : IAnswerOnComplete<ValueHolder>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface IArenaRequirementsRequest : IAnswerOnComplete<FloatWrapper>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface OverclockerRequest : IAnswerOnComplete<Dictionary<uint, OverclockerLevelData>>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface WalletRequest : IAnswerOnComplete<TwelveValueRecord>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface IdListRequest : IAnswerOnComplete<uint[]>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface LoadItemsRequest : IAnswerOnComplete<List<uint>>, IServiceRequest, ITask
{
    new void Execute();

    void ClearCache();
}
