/*
 * Builds the handler behind each social event listener contract and gives it the subscriber's
 * callback. The table relates each contract to its handler class.
 */
using System;
using System.Collections.Generic;

internal sealed class TypeRegistry : IMapNavigator
{
    private static readonly Dictionary<Type, Func<object>> handlers = new Dictionary<Type, Func<object>>
    {
        { typeof(IShopProvider), () => new FriendStatusHandler() },
        { typeof(FriendInviteMessage), () => new FriendInviteAcceptedEventHandler() },
        { typeof(FriendsUpdatedMessage), () => new FriendInviteReceivedHandler() },
        { typeof(IUserProvider), () => new FriendInviteCancelledHandler() },
        { typeof(IRankProvider), () => new FriendRemovedHandler() },
        { typeof(IPlayerStateProvider), () => new FriendInviteDeclinedHandler() },
        { typeof(IConfigProvider), () => new FriendListUpdatedHandler() },
        { typeof(IScoreProvider), () => new FriendChatStartedHandler() },
        { typeof(IHandleProvider), () => new PlatoonInviteHandler() },
        { typeof(IPlatoonNotifier), () => new PlatoonInviteEventHandler() },
        { typeof(IChunkProvider), () => new ChunkProvider() },
        { typeof(IPingProvider), () => new PingProvider() },
        { typeof(ILoginProvider), () => new PlatoonIdealLobbyListener() },
        { typeof(IEquipmentProvider), () => new PlatoonMemberRemovedHandler() },
        { typeof(IPlatoonSubscriber), () => new PlatoonMemberAddedHandler() },
        { typeof(IStateProvider), () => new PlatoonMemberLeftHandler() },
        { typeof(IModuleProvider), () => new PlatoonStatusEventHandler() },
    };

    public Handler Create<Handler, CallBackArg>(Action<CallBackArg> callback) where Handler : ICallbackListener<CallBackArg>
    {
        Handler handler = Build<Handler>();
        handler.SetCallback(callback);
        return handler;
    }

    public Handler Create<Handler, CallBackArg1, CallbackArg2>(Action<CallBackArg1, CallbackArg2> callback) where Handler : ICallbackRegistrar<CallBackArg1, CallbackArg2>
    {
        Handler handler = Build<Handler>();
        handler.SetCallBack(callback);
        return handler;
    }

    public Handler Create<Handler>(Action callback) where Handler : IDependentLoadable
    {
        Handler handler = Build<Handler>();
        handler.OnReady(callback);
        return handler;
    }

    private static Handler Build<Handler>()
    {
        Func<object> create;
        if (!handlers.TryGetValue(typeof(Handler), out create))
        {
            throw new Exception("No handler for " + typeof(Handler).Name);
        }
        return (Handler)create();
    }
}
