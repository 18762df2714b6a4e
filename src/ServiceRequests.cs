/*
 * Service request contracts built on Svelto.ServiceLayer: each request interface fixes the result
 * type its completion delivers, such as a TimeSpan, an ItemBatch or a friend list, and is started
 * with Execute; ForceRefresh makes a cached one ask the server again. Failure reasons and friend
 * link states are enumerated below.
 */
using System;
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface IPremiumRequestMarker : IAnswerOnComplete<TimeSpan>, IServiceRequest
{
    void Execute();
    void ResetPremiumCache();
}

internal interface IProfileRequest : IAnswerOnComplete<ItemBatch>, IServiceRequest
{
    void Execute();
}

internal interface FriendListRequest : IAnswerOnComplete<IList<FriendEntry>>, IServiceRequest
{
    void ForceRefresh();
}

internal interface IPlatoonInvites : IAnswerOnComplete<string[]>, IServiceRequest
{
    void ForceRefresh();
}

internal interface LoginRequest : IAnswerOnComplete<FlagBox>, IServiceRequest
{
    void Execute();
    void ForceRefresh();
}

internal interface ChatDataRequest : IAnswerOnComplete<ChatMessage>, IServiceRequest
{
    void ForceRefresh();
}

internal interface IServiceBase
{
    ScreenResult GetState();
    bool IsReady();
    bool IsActive();
}

/// <summary>
/// Values run from TIME_OUT 0 to LENGTH_IS_THE_LAST_ONE 8, which equals the number of members
/// before it.
/// </summary>
internal enum ServiceReason
{
    TIME_OUT,
    DATA_CORRUPTED,
    MESSAGE_NOT_CORRECTLY_SETUP,
    SERVER_DID_NOT_REPLY_CORRECTLY,
    IMPOSSIBLE_TO_JOIN_ROOM,
    SERVER_WAS_UNABLE_TO_REPLY,
    CLIENT_HAS_BEEN_DISCONNECTED,
    SUCCESS_FUNCTION_FAILED,
    LENGTH_IS_THE_LAST_ONE,
}

/// <summary>
/// Stored as a byte; None is 3, so a zero-initialised FriendStatus reads as InviteSent.
/// </summary>
internal enum FriendStatus : byte
{
    InviteSent,
    InvitePending,
    Accepted,
    None,
}
