/*
 * Contracts of the social server's friend, platoon and chat-settings requests that the request
 * factories relate to their classes, and the data two of them are made with.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface IRemoveFriendRequest : IServiceRequest<string>, IAnswerOnComplete<IList<FriendEntry>>
{
}

/// <summary>Invites a player (by name) into the platoon.</summary>
internal interface IPlatoonRequest : IServiceRequest<InviteToPlatoonData>, IAnswerOnComplete<ChatMessage>
{
}

/// <summary>Accepts the platoon invite of the named player.</summary>
internal interface IRequestOperation : IServiceRequest<string>, IAnswerOnComplete<ItemEntry>
{
}

/// <summary>Declines every pending platoon invite.</summary>
internal interface IDeclineAllPlatoonInvitesRequest : IAnswerOnComplete, IServiceRequest
{
}

/// <summary>Declines the platoon invite of the named player.</summary>
internal interface IDeclinePlatoonInviteRequest : IServiceRequest<string>, IAnswerOnComplete<PlayerNameInfo>
{
}

/// <summary>Leaves the platoon.</summary>
internal interface IPlatoonCallback : IAnswerOnComplete<ChatMessage>, IServiceRequest
{
}

/// <summary>Sets the player's own member status in the platoon.</summary>
internal interface IPlatoonMemberStatusRequest : IServiceRequest<BufPlatoonMemberStatusChange>, IAnswerOnComplete<ChatMessage>
{
}

/// <summary>Removes the named member from the platoon (the leader's kick).</summary>
internal interface IKickFromPlatoonRequest : IServiceRequest<string>, IAnswerOnComplete<ChatMessage>
{
}

/// <summary>Sets the lobby the platoon wants to play in.</summary>
internal interface ISetPlatoonIdealLobbyRequest : IServiceRequest<string>, IAnswerOnComplete<ChatMessage>
{
}

internal interface IChatSettingsRequest : IAnswerOnComplete<ClientSettings>, IServiceRequest
{
}

internal sealed class InviteToPlatoonData
{
    public readonly string senderUserName;
    public readonly string invitedPlayerIOID;
    public readonly string senderPlayerIOID;
    public readonly bool senderPlayerName;

    /// <param name="senderUserName">the inviting player</param>
    /// <param name="invitedPlayerIOID">the invited player</param>
    /// <param name="senderPlayerIOID">the lobby the platoon wants to play in</param>
    /// <param name="senderPlayerName">whether the inviting player has premium time</param>
    public InviteToPlatoonData(string senderUserName, string invitedPlayerIOID, string senderPlayerIOID, bool senderPlayerName)
    {
        this.senderUserName = senderUserName;
        this.invitedPlayerIOID = invitedPlayerIOID;
        this.senderPlayerIOID = senderPlayerIOID;
        this.senderPlayerName = senderPlayerName;
    }
}

internal sealed class BufPlatoonMemberStatusChange
{
    public readonly string playerId;
    public readonly CubeEntry.MemberRole status;

    public BufPlatoonMemberStatusChange(string playerId, CubeEntry.MemberRole status)
    {
        this.playerId = playerId;
        this.status = status;
    }
}
