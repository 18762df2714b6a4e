/*
 * Request contracts of the shops and the economy: what each request is handed (Inject) and what
 * its answer carries. OnlineServiceRequestFactory relates each to the service that sends it.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal interface TransactionRequest : IServiceRequest<Dictionary<uint, uint>>, IAnswerOnComplete<LookupTableData>
{
}

internal interface IItemDataRequest : IServiceRequest<uint>, IAnswerOnComplete<RobotShopItemData>
{
}

internal interface IGetItemsConfigService : IAnswerOnComplete<GetItemsConfigResponse>, IServiceRequest
{
}

internal interface ItemPageRequest : IServiceRequest<RobotSearchFilter>, IAnswerOnComplete<ItemPageResponse>
{
}

internal interface EarningsInfoRequest : IAnswerOnComplete<ClaimShopEarningsAnswer>, IServiceRequest, ITask
{
    new void Execute();
}

internal interface ClaimEarningsRequest : IAnswerOnComplete<ClaimShopEarningsAnswer>, IServiceRequest
{
}

internal interface AbuseReportRequest : IServiceRequest<CubeTypeRecord>, IAnswerOnComplete<bool>
{
}

internal interface IRentalBotPurchaseRequest : IServiceRequest<RobotShopTransactionState>, IAnswerOnComplete<TransactionResult>
{
}

internal interface IDataTask : IAnswerOnComplete<CubeListResponse>, IServiceRequest
{
}

internal interface IServiceOperation : IAnswerOnComplete<TickRange>, IServiceRequest
{
}

internal interface RobotUploadRequest : IServiceRequest<IconEntry>, IAnswerOnComplete<UploadResponseState>
{
}

internal interface IPostRatingRequest : IServiceRequest<UintTriple>, IAnswerOnComplete<bool>
{
}

internal interface bop : IServiceRequest<PlayerSession>, IAnswerOnComplete<alg>
{
}

internal interface bpx : IServiceRequest<ulong>, IAnswerOnComplete
{
}

internal interface ICashPointsLoader : IAnswerOnComplete<GalaxyCashEntryPointTable>, IServiceRequest
{
}

internal interface IPromoCodeRequest : IServiceRequest<string>, IAnswerOnComplete<ReadyStatus>
{
}

internal interface IPlatformPromoRequest : IServiceRequest<string>, IAnswerOnComplete<TimedMessage>
{
}
