/*
 * The social server's friend requests: the friend list (kept in PlatoonSession.friendList and asked for
 * again only when forced), and the requests about one other player (invite, accept, decline,
 * cancel, open a private chat). Each friend-list change is made to the session's list once the
 * server agrees, and the answer gets the list.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using SocialServiceLayer;
using Svelto.ServiceLayer;

internal sealed class GetFriendListRequest : NetworkRequestBase, FriendListRequest
{
    private bool forceRefresh;

    public GetFriendListRequest() : base(PlatoonOperationCode.GET_FRIEND_LIST_FAILED, 0)
    {
    }

    public void ForceRefresh()
    {
        forceRefresh = true;
    }

    public override void Execute()
    {
        if (PlatoonSession.friendList != null && !forceRefresh)
        {
            (failureAnswer as IServiceAnswer<IList<FriendEntry>>).succeed(PlatoonSession.friendList.AsReadOnly());
        }
        else
        {
            base.Execute();
        }
    }

    protected override byte GetOperationCode()
    {
        return (byte)SocialOperationCode.RequestFriendList;
    }

    protected override OperationRequest CreateRequest()
    {
        return new OperationRequest { OperationCode = GetOperationCode() };
    }

    protected override void HandleResponse(OperationResponse response)
    {
        PlatoonSession.friendList = FriendList.Read(response.Parameters);
        (failureAnswer as IServiceAnswer<IList<FriendEntry>>).succeed(PlatoonSession.friendList.AsReadOnly());
    }

    public IServiceRequest SetAnswer(IServiceAnswer<IList<FriendEntry>> answer)
    {
        failureAnswer = answer;
        return this;
    }
}

/// <summary>A friend request about the player named by Inject (parameter 1).</summary>
internal abstract class FriendOperation : NetworkRequestBase, IServiceRequest<string>, IAnswerOnComplete<IList<FriendEntry>>
{
    protected string username;

    protected FriendOperation(PlatoonOperationCode operationCode) : base(operationCode, 0)
    {
    }

    public void Inject(string username)
    {
        this.username = username;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<IList<FriendEntry>> answer)
    {
        failureAnswer = answer;
        return this;
    }

    protected override OperationRequest CreateRequest()
    {
        OperationRequest request = new OperationRequest();
        request.OperationCode = GetOperationCode();
        request.Parameters = new Dictionary<byte, object>();
        request.Parameters[1] = username;
        return request;
    }

    protected override void HandleResponse(OperationResponse response)
    {
        List<FriendEntry> friends = FriendList.Get();
        UpdateList(friends);
        (failureAnswer as IServiceAnswer<IList<FriendEntry>>).succeed(friends.AsReadOnly());
    }

    protected abstract void UpdateList(List<FriendEntry> friends);
}

/// <summary>Invites the player to be a friend.</summary>
internal sealed class SendFriendRequest : FriendOperation
{
    public SendFriendRequest() : base(PlatoonOperationCode.SEND_FRIEND_INVITE_FAILED)
    {
    }

    protected override byte GetOperationCode()
    {
        return (byte)SocialOperationCode.InviteFriend;
    }

    protected override void UpdateList(List<FriendEntry> friends)
    {
        friends.RemoveAll(entry => entry.GetName() == username);
        friends.Add(new FriendEntry(username, FriendStatus.InviteSent));
    }
}

/// <summary>Accepts the player's friend invite.</summary>
internal sealed class SendInviteRequest : FriendOperation
{
    public SendInviteRequest() : base(PlatoonOperationCode.ACCEPT_FRIEND_INVITE_FAILED)
    {
    }

    protected override byte GetOperationCode()
    {
        return (byte)SocialOperationCode.AcceptFriend;
    }

    protected override void UpdateList(List<FriendEntry> friends)
    {
        FriendEntry friend = friends.Find(entry => entry.GetName() == username);
        if (friend != null)
        {
            friend.SetStatus(FriendStatus.Accepted);
        }
    }
}

/// <summary>Declines the player's friend invite.</summary>
internal sealed class DeclineInviteRequest : FriendOperation
{
    public DeclineInviteRequest() : base(PlatoonOperationCode.DECLINE_FRIEND_INVITE_FAILED)
    {
    }

    protected override byte GetOperationCode()
    {
        return (byte)SocialOperationCode.DeclineFriend;
    }

    protected override void UpdateList(List<FriendEntry> friends)
    {
        friends.RemoveAll(entry => entry.GetName() == username);
    }
}

/// <summary>Takes back the friend invite sent to the player.</summary>
internal sealed class CancelInviteRequest : FriendOperation
{
    public CancelInviteRequest() : base(PlatoonOperationCode.CANCEL_FRIEND_INVITE_FAILED)
    {
    }

    protected override byte GetOperationCode()
    {
        return (byte)SocialOperationCode.CancelInvite;
    }

    protected override void UpdateList(List<FriendEntry> friends)
    {
        friends.RemoveAll(entry => entry.GetName() == username);
    }
}

/// <summary>Opens a private chat with the friend, who is told of it.</summary>
internal sealed class PrivateChannelRequest : NetworkRequestBase, IServiceRequest<string>, IAnswerOnComplete
{
    private string username;

    public PrivateChannelRequest() : base(PlatoonOperationCode.START_FRIEND_CHAT_FAILED, 0)
    {
    }

    public void Inject(string username)
    {
        this.username = username;
    }

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        failureAnswer = answer;
        return this;
    }

    protected override byte GetOperationCode()
    {
        return (byte)SocialOperationCode.StartFriendChat;
    }

    protected override OperationRequest CreateRequest()
    {
        OperationRequest request = new OperationRequest();
        request.OperationCode = GetOperationCode();
        request.Parameters = new Dictionary<byte, object>();
        request.Parameters[1] = username;
        return request;
    }

    protected override void HandleResponse(OperationResponse response)
    {
        (failureAnswer as IServiceAnswer).succeed();
    }
}
