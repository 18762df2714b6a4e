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

internal interface boe : IAnswerOnComplete<SelectionPayload>, IServiceRequest
{
}

internal interface IInjectablePayload : IServiceRequest<SelectionPayload>
{
}

internal interface bkv : IAnswerOnComplete<List<byte>>, IServiceRequest
{
}

internal interface IGetIsModeratorService : IAnswerOnComplete<string>, IServiceRequest
{
}

internal interface ILoadBalancingRequest : IAnswerOnComplete<PlayerData>, IServiceRequest
{
}

internal interface jy : IAnswerOnComplete<uint[]>, IServiceRequest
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

internal interface InventoryRequest2 : IServiceRequest<uint>, IAnswerOnComplete
{
}

internal interface ack : IAnswerOnComplete<float[]>, IServiceRequest
{
}

internal interface IRequestable : IAnswerOnComplete<PointsLookupHolder>, IServiceRequest
{
}

internal interface IServiceRequestMarker : IAnswerOnComplete<string>, IServiceRequest, ITask
{
}

internal interface api : IAnswerOnComplete<BalanceEntry>, IServiceRequest
{
}

internal interface AssetBundleLoader : IServiceRequest<string>, IAnswerOnComplete<AssetBundle>, ITask
{
}

internal interface ChunkRequest : IServiceRequest<byte[]>, IAnswerOnComplete
{
}

internal interface bsl : IServiceRequest<byte[]>, IAnswerOnComplete<byte[]>
{
}
