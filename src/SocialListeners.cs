/*
 * Listener contracts of the social server's events, one for each event a client part subscribes
 * to through its MessageHub; TypeRegistry builds the handler behind each.
 */
using System.Collections.Generic;

// Friends.
internal interface IShopProvider : ICallbackListener<IList<FriendEntry>>
{
}

internal interface FriendInviteMessage : ICallbackListener<LabeledItems>
{
}

internal interface FriendsUpdatedMessage : ICallbackListener<LabeledItems>
{
}

internal interface IUserProvider : ICallbackListener<LabeledItems>
{
}

internal interface IRankProvider : ICallbackListener<LabeledItems>
{
}

internal interface IPlayerStateProvider : ICallbackListener<LabeledItems>
{
}

internal interface IConfigProvider : ICallbackListener<IList<FriendEntry>>
{
}

internal interface IScoreProvider : ICallbackListener<string>
{
}

// Platoon.
internal interface IHandleProvider : ICallbackRegistrar<string, string[]>
{
}

internal interface IPlatoonNotifier : ICallbackRegistrar<string, string[]>
{
}

internal interface IChunkProvider : ICallbackListener<ChatMessage>
{
}

internal interface IPingProvider : ICallbackListener<ChatMessage>
{
}

internal interface ILoginProvider : ICallbackListener<ChatMessage>
{
}

internal interface IEquipmentProvider : ICallbackListener<ChatMessage>
{
}

internal interface IPlatoonSubscriber : ICallbackListener<ChatMessage>
{
}

internal interface IStateProvider : ICallbackListener<ChatMessage>
{
}

internal interface IModuleProvider : ICallbackListener<ChatMessage>
{
}
