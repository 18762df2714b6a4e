/*
 * The factory of the social server's requests (friends, platoon): MapHighlighter relates each
 * request contract to the class that serves it. Requests named by their class are built as they
 * are.
 */
using Services.Web.PlatoonNetworking;
using Svelto.ServiceLayer;

internal interface FriendRequestService : IServiceRequestFactory
{
}

internal sealed class MapHighlighter : Svelto.ServiceLayer.ServiceRequestFactory, FriendRequestService
{
    public MapHighlighter()
    {
        AddRelation<FriendListRequest, GetFriendListRequest>();
        AddRelation<IRemoveFriendRequest, RemoveFriendOperation, string>();
        AddRelation<ChatDataRequest, GetPlatoonDataRequest>();
        AddRelation<IPlatoonInvites, GetPlatoonInvitesRequest>();
        AddRelation<IPlatoonRequest, InviteToPlatoonRequest, InviteToPlatoonData>();
        AddRelation<IRequestOperation, AcceptPlatoonInviteRequest, string>();
        AddRelation<IDeclineAllPlatoonInvitesRequest, DeclineAllPlatoonInvitesRequest>();
        AddRelation<IDeclinePlatoonInviteRequest, DeclinePlatoonInviteRequest, string>();
        AddRelation<IPlatoonCallback, LeavePlatoonRequest>();
        AddRelation<IPlatoonMemberStatusRequest, PlatoonMemberStatusRequest, BufPlatoonMemberStatusChange>();
        AddRelation<IKickFromPlatoonRequest, KickFromPlatoonRequest, string>();
        AddRelation<ISetPlatoonIdealLobbyRequest, SetPlatoonIdealLobbyRequest, string>();
        AddRelation<ILoadSocialSettingsRequest, SocialSettingsRequest>();
        AddRelation<ISocialSettingsRequest, SetSocialSettingsRequest, System.Collections.Generic.Dictionary<string, object>>();
    }
}
