/*
 * Applies friend-status events to the shared PlatoonSession.friendList: it reads the name, online
 * flag and status from parameters 1 to 3, updates the entry with that name or appends a new one,
 * creating the list if it is null, then emits a read-only view of the whole list to the registered
 * callback.
 */
using System;
using System.Collections.Generic;

using SocialServiceLayer;

using ExitGames.Client.Photon;

internal sealed class FriendStatusHandler : ActionEmitter<IList<FriendEntry>>, ICallbackListener<IList<FriendEntry>>, IShopProvider, IEntityView
{
	[System.Runtime.CompilerServices.SpecialName]
	public override SocialEventCode GetEventCode()
	{
		return SocialEventCode.FriendStatusUpdate;
	}
	
	protected override void HandleEvent(EventData eventData)
	{
		string friendName = (string)eventData.Parameters[(byte)1];
		bool isOnline = (bool)eventData.Parameters[(byte)2];
		// Parameter 3 is unboxed as a byte before the enum cast, so it must arrive as a byte or
		// the cast throws.
		FriendStatus status = (FriendStatus)(byte)eventData.Parameters[(byte)3];
		if (PlatoonSession.friendList != null)
		{
			FriendEntry friend = PlatoonSession.friendList.Find(entry =>
			{
				return entry.GetName() == friendName;
			}
			);
			if (friend != null)
			{
				friend.UpdateStatus(status);
				friend.SetOnline(isOnline);
			}
			else
			{
				friend = new FriendEntry(friendName, status);
				friend.SetOnline(isOnline);
				PlatoonSession.friendList.Add(friend);
			}
		}
		else
		{
			FriendEntry newFriend = new FriendEntry(friendName, status);
			newFriend.SetOnline(isOnline);
			PlatoonSession.friendList = new List<FriendEntry>();
			PlatoonSession.friendList.Add(newFriend);
		}
		Emit(PlatoonSession.friendList.AsReadOnly());
	}
	
	internal void ListenForFriendStatus(Action<IList<FriendEntry>> listener)
	{
		SetCallback(listener);
	}
}
