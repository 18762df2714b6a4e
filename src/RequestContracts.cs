/*
 * Request contracts of the small local and online requests: each names the answer its request
 * delivers (or the value it is handed with Inject), so that the request factory relates it to the
 * one class that serves it.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal interface IRemoteRequest : IServiceRequest<ProgressData>, IAnswerOnComplete<bool>
{
}

internal interface IExecutableRequest : IAnswerOnComplete, IServiceRequest
{
}

internal interface ILoadRobotSelectionRequest : IAnswerOnComplete<SelectionPayload>, IServiceRequest
{
}

internal interface IInjectablePayload : IServiceRequest<SelectionPayload>
{
}

internal interface IFileBytesLoadRequest : IAnswerOnComplete<List<byte>>, IServiceRequest
{
}

internal interface IGetIsModeratorService : IAnswerOnComplete<string>, IServiceRequest
{
}

internal interface ILoadBalancingRequest : IAnswerOnComplete<PlayerData>, IServiceRequest
{
}

internal interface IOnlinePlayerCountsRequest : IAnswerOnComplete<uint[]>, IServiceRequest
{
}

internal interface IWaitOnServiceRequest : IServiceRequest<PictureUpdateVO>
{
}

internal interface IDemoAccountResetRequest : IAnswerOnComplete, IServiceRequest
{
}

internal interface IRobotDragDataRequest : IAnswerOnComplete<RobotDragData>, IServiceRequest
{
}

internal interface IByteInjectable : IServiceRequest<byte[]>, IAnswerOnComplete
{
}

internal interface ISelectSlotRequest : IServiceRequest<uint>, IAnswerOnComplete
{
}

internal interface IServerTimeRequest : IAnswerOnComplete<float[]>, IServiceRequest
{
}

internal interface IRequestable : IAnswerOnComplete<PointsLookupHolder>, IServiceRequest
{
}

internal interface IServiceRequestMarker : IAnswerOnComplete<string>, IServiceRequest, ITask
{
}

internal interface IDailyPlayBonusRequest : IAnswerOnComplete<BalanceEntry>, IServiceRequest
{
}

internal interface AssetBundleLoader : IServiceRequest<string>, IAnswerOnComplete<AssetBundle>, ITask
{
}

internal interface ChunkRequest : IServiceRequest<byte[]>, IAnswerOnComplete
{
}

internal interface ISaveFileRequest : IServiceRequest<byte[]>, IAnswerOnComplete<byte[]>
{
}
