/*
 * ChatChannelService and FriendInviteService: services the mothership binds for the chat channels
 * and the friend invites; the chat controller and the friend list manager do their work, so they
 * hold nothing themselves.
 */
internal sealed class ChatChannelService
{
}

internal sealed class FriendInviteService
{
}
