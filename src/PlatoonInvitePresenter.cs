/*
 * Drives the platoon screen. It sends platoon, invite and friend-list requests through
 * RequestFactory, listens for server pushes on a message hub, and feeds the results into the
 * attached PlatoonLayout and PlatoonBlocker. OnFrameworkInitialized must run before any request so
 * that the hub and its listeners exist. SetPlatoonLayout must come before replies arrive, because
 * most handlers use the layout without a null check. Many flows first fetch the current platoon
 * with a ChatDataRequest and then continue in a small closure class that holds the call's
 * arguments. Most platoon replies end in ApplyPlatoon.
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class PlatoonInvitePresenter : IWaitForFrameworkDestruction, IWaitForFrameworkInitialization
{
	private PlatoonLayout platoonLayout;

	/// <summary>
	/// True from sending an invite until its answer or error arrives; InviteByName refuses new
	/// invites while it is set.
	/// </summary>
	private bool waitingForInviteResponse;

	private PlatoonBlocker platoonBlocker;

	private MessageHub messageHub;

	/// <summary>
	/// Synchronized locks on this instance, so concurrent add and remove calls cannot lose each
	/// other's delegate combinations.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddInviteReceivedHandler(Action<string> handler)
	{
		this.inviteReceived = (Action<string>)Delegate.Combine(this.inviteReceived, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveInviteReceivedHandler(Action<string> handler)
	{
		this.inviteReceived = (Action<string>)Delegate.Remove(this.inviteReceived, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddInviteListHandler(Action<string> handler)
	{
		this.inviteListChanged = (Action<string>)Delegate.Combine(this.inviteListChanged, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveInviteListHandler(Action<string> handler)
	{
		this.inviteListChanged = (Action<string>)Delegate.Remove(this.inviteListChanged, handler);
	}

	[Inject]
	internal IMapModel ClientSession { private get; set; }

	[Inject]
	internal FriendRequestService RequestFactory { private get; set; }

	[Inject]
	internal GameModeService GameModeService { private get; set; }

	[Inject]
	internal PremiumTimer PlayerStatus { private get; set; }

	[Inject]
	internal RoomLocator InvitationState { private get; set; }

	[Inject]
	internal BattleQueueState ConnectionState { private get; set; }

	[Inject]
	internal ICommandFactory CommandBuilder { private get; set; }

	[Inject]
	internal AffectedCubeTracker PlayerSettings { private get; set; }

	/// <summary>
	/// True only after OnFrameworkInitialized has created the hub and the hub reports a live
	/// connection; false again once OnFrameworkDestroyed clears it.
	/// </summary>
	public bool HasActivePlatoonService()
	{
		return this.messageHub != null && this.messageHub.IsConnected();
	}

	public void OnFrameworkInitialized()
	{
		this.messageHub = this.ClientSession.CreateMessageHub();
		// The connection listener re-fetches platoon data, unforced, each time the hub connects;
		// the forced fetch below loads it once at start-up regardless.
		this.messageHub.AddConnectionListener(new Action(this.RequestPlatoonData));
		this.RegisterNotifications();
		this.GameModeService.AddGameModeChangedListener(new Action<GameModeType>(this.OnGameModeChanged));
		this.RequestPlatoonDataForced();
		this.ConnectionState.onQueuedChanged += new Action<bool>(this.OnAvailabilityChanged);
	}

	public void OnFrameworkDestroyed()
	{
		if (this.messageHub != null)
		{
			this.messageHub.Disconnect();
			this.messageHub = null;
		}
		// Removing freshly created delegates works because delegates compare equal by target and
		// method, so these calls drop the ones added at initialization.
		if (this.GameModeService != null)
		{
			this.GameModeService.RemoveGameModeChangedListener(new Action<GameModeType>(this.OnGameModeChanged));
		}
		this.ConnectionState.onQueuedChanged -= new Action<bool>(this.OnAvailabilityChanged);
	}

	public void SetPlatoonLayout(PlatoonLayout layout)
	{
		this.platoonLayout = layout;
	}

	public void ClearPlatoonLayout()
	{
		this.platoonLayout = null;
	}

	public void SetPlatoonBlocker(PlatoonBlocker blocker)
	{
		this.platoonBlocker = blocker;
	}

	/// <summary>
	/// Checks run in order. First the name is normalised in place, so later steps see the
	/// normalised form. Then a pending invite blocks a second one. Finally the current platoon is
	/// fetched, and InviteFlowClosure.OnInviteTarget decides whether to send.
	/// </summary>
	public void InviteByName(string name)
	{
		PlatoonInvitePresenter.InviteFlowClosure closure = new PlatoonInvitePresenter.InviteFlowClosure();
		closure.targetName = name;
		closure.presenter = this;
		if (!NameSanitizer.TryNormalizeName(ref closure.targetName))
		{
			this.platoonLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(PlatoonErrorCode.INVALID_USERNAME));
			return;
		}
		if (this.waitingForInviteResponse)
		{
			this.platoonLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(PlatoonErrorCode.WAITING_FOR_INVITE_RESPONSE));
			return;
		}
		this.RequestPlatoonData(new Action<ChatMessage>(closure.OnInviteTarget));
	}

	/// <summary>
	/// senderName is the string that JoinRoomForGameMode passed back; CheckPlatoonLeader leaves the
	/// queue when it differs from the lobby's current room id, before the invite goes out.
	/// </summary>
	private void SendInvite(string targetName, string senderName)
	{
		this.CheckPlatoonLeader(senderName);
		// The request carries the local user name, the target, that string, and whether
		// PlayerStatus's timer is running.
		InviteToPlatoonData requestObject = new InviteToPlatoonData(PlatoonInvitePresenter.GetLocalUsername(), targetName, senderName, this.PlayerStatus.IsTimerRunning());
		this.RequestFactory.Create<IPlatoonRequest, InviteToPlatoonData>(requestObject).SetAnswer(new ServiceAnswer<ChatMessage>(delegate(ChatMessage r)
		{
			this.waitingForInviteResponse = false;
			this.ApplyPlatoon(r);
		}, new Action<ServiceBehaviour>(delegate(ServiceBehaviour err)
		{
			this.waitingForInviteResponse = false;
			this.OnRequestFailed(err);
		}))).Execute();
		// The flag is set after Execute; both the answer and the error callback clear it, so
		// InviteByName accepts the next invite once either arrives.
		this.waitingForInviteResponse = true;
	}

	/// <summary>
	/// The closure does not use the fetched platoon; after the fetch it sends an IRequestOperation
	/// for platoonName, whose reply goes to OnPlatoonLookupResult.
	/// </summary>
	public void LookUpPlatoonMember(string platoonName)
	{
		PlatoonInvitePresenter.PlatoonLookupClosure closure = new PlatoonInvitePresenter.PlatoonLookupClosure();
		closure.name = platoonName;
		closure.presenter = this;
		this.RequestPlatoonData(new Action<ChatMessage>(closure.OnLookupResult));
	}

	/// <summary>
	/// Sends IDeclineAllPlatoonInvitesRequest and, on success, empties the invite list shown in the
	/// layout.
	/// </summary>
	public void RefreshInviteList()
	{
		this.RequestFactory.Create<IDeclineAllPlatoonInvitesRequest>().SetAnswer(new ServiceAnswer(new Action(this.ClearInvites), new Action<ServiceBehaviour>(this.OnRequestFailed))).Execute();
	}

	/// <summary>
	/// Sends IDeclinePlatoonInviteRequest with acceptingCode; the returned PlayerNameInfo raises
	/// inviteListChanged with its name and replaces the layout's invites with its tags.
	/// </summary>
	public void RequestInvitesFor(string acceptingCode)
	{
		this.RequestFactory.Create<IDeclinePlatoonInviteRequest, string>(acceptingCode).SetAnswer(new ServiceAnswer<PlayerNameInfo>(new Action<PlayerNameInfo>(this.OnInvitesReceived), new Action<ServiceBehaviour>(this.OnRequestFailed))).Execute();
	}

	public void RefreshPlatoon()
	{
		this.RequestFactory.Create<IPlatoonCallback>().SetAnswer(new ServiceAnswer<ChatMessage>(new Action<ChatMessage>(this.OnPlatoonRefreshed), new Action<ServiceBehaviour>(this.OnRequestFailed))).Execute();
	}

	public void RequestFriendList(Action<string[]> onSuccess)
	{
		this.RequestFactory.Create<IPlatoonInvites>().SetAnswer(new ServiceAnswer<string[]>(onSuccess, new Action<ServiceBehaviour>(this.OnRequestFailed))).Execute();
	}

	/// <summary>
	/// Same IPlatoonInvites request as RequestFriendList, except that ForceRefresh is called on it
	/// before the answer is attached.
	/// </summary>
	public void RequestFriendListUpdate(Action<string[]> onSuccess)
	{
		IPlatoonInvites request = this.RequestFactory.Create<IPlatoonInvites>();
		request.ForceRefresh();
		request.SetAnswer(new ServiceAnswer<string[]>(onSuccess, new Action<ServiceBehaviour>(this.OnRequestFailed))).Execute();
	}

	/// <summary>
	/// Fetches the platoon first; PlatoonJoinClosure then checks the reply before acting on
	/// invitedName.
	/// </summary>
	public void RequestPlatoonJoin(string invitedName)
	{
		PlatoonInvitePresenter.PlatoonJoinClosure closure = new PlatoonInvitePresenter.PlatoonJoinClosure();
		closure.targetName = invitedName;
		closure.owner = this;
		this.RequestPlatoonData(new Action<ChatMessage>(closure.OnPlatoonJoinResult));
	}

	public void OpenPlatoonView()
	{
		this.platoonLayout.Open();
	}

	public void UpdateBlockerState()
	{
		this.UpdateBlocker();
	}

	public void HideBlocker()
	{
		this.DisableBlocker();
	}

	/// <summary>
	/// Differs from the parameterless RequestPlatoonData only by calling ForceRefresh; it is used
	/// once, from OnFrameworkInitialized.
	/// </summary>
	private void RequestPlatoonDataForced()
	{
		ChatDataRequest request = this.RequestFactory.Create<ChatDataRequest>();
		request.ForceRefresh();
		request.SetAnswer(new ServiceAnswer<ChatMessage>(new Action<ChatMessage>(this.OnPlatoonDataReceived), new Action<ServiceBehaviour>(this.OnRequestFailed))).Execute();
	}

	/// <summary>
	/// Unforced fetch run by the hub's connection listener; the reply goes through
	/// OnPlatoonDataReceived to ApplyPlatoon.
	/// </summary>
	private void RequestPlatoonData()
	{
		this.RequestFactory.Create<ChatDataRequest>().SetAnswer(new ServiceAnswer<ChatMessage>(new Action<ChatMessage>(this.OnPlatoonDataReceived), new Action<ServiceBehaviour>(this.OnRequestFailed))).Execute();
	}

	/// <summary>
	/// Reply to LookUpPlatoonMember. It raises inviteListChanged with the platoon leader, redraws
	/// the platoon, sets the invites from data.Names, and compares the platoon's ideal lobby with
	/// the current room.
	/// </summary>
	private void OnPlatoonLookupResult(ItemEntry data)
	{
		ChatMessage platoon = data.Item;
		if (this.inviteListChanged != null)
		{
			this.inviteListChanged(platoon.GetLeader());
		}
		this.ApplyPlatoon(platoon);
		this.platoonLayout.SetInvites(data.Names);
		this.CheckPlatoonLeader(data.Item.GetIdealLobby());
	}

	private void OnPlatoonRefreshed(ChatMessage platoon)
	{
		this.ApplyPlatoon(platoon);
	}

	private void OnPlatoonJoined(ChatMessage platoon)
	{
		this.ApplyPlatoon(platoon);
	}

	/// <summary>
	/// A game mode change matters only to a local platoon leader; OnPlatoonForModeChange checks
	/// that against a fresh fetch.
	/// </summary>
	private void OnGameModeChanged(GameModeType obj)
	{
		this.RequestPlatoonData(new Action<ChatMessage>(this.OnPlatoonForModeChange));
	}

	private void RequestPlatoonData(Action<ChatMessage> success)
	{
		this.RequestFactory.Create<ChatDataRequest>().SetAnswer(new ServiceAnswer<ChatMessage>(success, new Action<ServiceBehaviour>(this.OnRequestFailed))).Execute();
	}

	private void OnPlatoonDataReceived(ChatMessage platoon)
	{
		this.ApplyPlatoon(platoon);
	}

	/// <summary>
	/// Each push is routed by its provider interface. Most platoon pushes go straight to
	/// ApplyPlatoon. IEquipmentProvider only redraws the layout, and ILoginProvider checks the
	/// ideal lobby first. The two string pushes update the invite list and raise inviteReceived or
	/// inviteListChanged.
	/// </summary>
	private void RegisterNotifications()
	{
		this.messageHub.Subscribe<IHandleProvider, string, string[]>(new Action<string, string[]>(this.OnInviteReceived));
		this.messageHub.Subscribe<IChunkProvider, ChatMessage>(delegate(ChatMessage platoon)
		{
			this.ApplyPlatoon(platoon);
		});
		this.messageHub.Subscribe<IPingProvider, ChatMessage>(new Action<ChatMessage>(this.OnPlatoonChanged));
		this.messageHub.Subscribe<ILoginProvider, ChatMessage>(new Action<ChatMessage>(this.OnLeaderChanged));
		this.messageHub.Subscribe<IEquipmentProvider, ChatMessage>(new Action<ChatMessage>(this.OnPlatoonLayoutRefresh));
		this.messageHub.Subscribe<IPlatoonSubscriber, ChatMessage>(new Action<ChatMessage>(this.OnPlatoonSubscribed));
		this.messageHub.Subscribe<IStateProvider, ChatMessage>(delegate(ChatMessage platoon)
		{
			this.ApplyPlatoon(platoon);
		});
		this.messageHub.Subscribe<IModuleProvider, ChatMessage>(delegate(ChatMessage platoon)
		{
			this.ApplyPlatoon(platoon);
		});
		this.messageHub.Subscribe<IPlatoonNotifier, string, string[]>(delegate(string inviterName, string[] invites)
		{
			if (this.inviteListChanged != null)
			{
				this.inviteListChanged(inviterName);
			}
			this.platoonLayout.SetInvites(invites);
		});
	}

	/// <summary>
	/// inviteReceived starts with no handler, so it is checked for null before raising.
	/// </summary>
	private void OnInviteReceived(string inviterName, string[] invites)
	{
		if (this.inviteReceived != null)
		{
			this.inviteReceived(inviterName);
		}
		this.platoonLayout.SetInvites(invites);
	}

	/// <summary>
	/// Common sink for platoon replies. The layout is drawn first, then the blocker state is taken
	/// from PlayerSettings, then InitializeServicesCommand runs with the platoon as its single
	/// argument.
	/// </summary>
	private void ApplyPlatoon(ChatMessage platoon)
	{
		this.platoonLayout.ShowPlatoon(PlatoonInvitePresenter.GetLocalUsername(), platoon);
		this.UpdateBlocker();
		this.CommandBuilder.Build<InitializeServicesCommand>(new object[]
		{
			platoon
		}).Execute();
	}

	private void OnPlatoonChanged(ChatMessage data)
	{
		this.ApplyPlatoon(data);
	}

	/// <summary>
	/// Redraw only; unlike ApplyPlatoon it neither touches the blocker nor runs
	/// InitializeServicesCommand.
	/// </summary>
	private void OnPlatoonLayoutRefresh(ChatMessage platoon)
	{
		this.platoonLayout.ShowPlatoon(PlatoonInvitePresenter.GetLocalUsername(), platoon);
	}

	private void OnPlatoonSubscribed(ChatMessage platoon)
	{
		this.ApplyPlatoon(platoon);
	}

	/// <summary>
	/// Reached from ILoginProvider pushes and from a successful ISetPlatoonIdealLobbyRequest; the
	/// ideal lobby is compared with the current room before redrawing.
	/// </summary>
	private void OnLeaderChanged(ChatMessage platoon)
	{
		this.CheckPlatoonLeader(platoon.GetIdealLobby());
		this.ApplyPlatoon(platoon);
	}

	/// <summary>
	/// The error code is read by casting to PhotonOperation. UNEXPECTED_ERROR opens the standard
	/// error window with an empty cancel action; any other code is shown as a localized message in
	/// the layout.
	/// </summary>
	private void OnRequestFailed(ServiceBehaviour result)
	{
		PlatoonErrorCode reason = (result as PhotonOperation).GetSocialErrorCode();
		if (reason == PlatoonErrorCode.UNEXPECTED_ERROR)
		{
			result.SetAlternativeBehaviourAsCancel(delegate
			{
			}, StringResolver.ResolveString(85309124));
			ErrorWindow.ShowStandardErrorWindow(result);
		}
		else
		{
			this.platoonLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(reason));
		}
	}

	/// <summary>
	/// Callback of JoinRoomForGameMode in the mode-change flow. After the room check, a fresh fetch
	/// lets PlatoonNameClosure set the ideal lobby to this name, but only if the local user still
	/// leads.
	/// </summary>
	private void OnLeaderSelected(string platoonLeaderName)
	{
		PlatoonInvitePresenter.PlatoonNameClosure closure = new PlatoonInvitePresenter.PlatoonNameClosure();
		closure.playerName = platoonLeaderName;
		closure.presenter = this;
		this.CheckPlatoonLeader(closure.playerName);
		this.RequestPlatoonData(new Action<ChatMessage>(closure.OnNameResult));
	}

	/// <summary>
	/// Logs the name, then leaves the battle queue whenever the lobby's current room id differs
	/// from it; equal values leave the queue alone.
	/// </summary>
	private void CheckPlatoonLeader(string platoonLeader)
	{
		Utility.Console.Log(StringResolver.ResolveString(85276259) + platoonLeader);
		if (LobbyNetwork.GetInstance().GetRoomId() != platoonLeader)
		{
			this.ConnectionState.LeaveQueue();
		}
	}

	/// <summary>
	/// Runs on BattleQueueState.onQueuedChanged; it fetches the platoon so that QueueModeClosure
	/// can report the local member's new role.
	/// </summary>
	private void OnAvailabilityChanged(bool obj)
	{
		PlatoonInvitePresenter.QueueModeClosure closure = new PlatoonInvitePresenter.QueueModeClosure();
		closure.withBonus = obj;
		closure.presenter = this;
		this.RequestPlatoonData(new Action<ChatMessage>(closure.OnModeResult));
	}

	private void OnStatusUpdated(ChatMessage data)
	{
		this.ApplyPlatoon(data);
	}

	private void OnInvitesReceived(PlayerNameInfo data)
	{
		if (this.inviteListChanged != null)
		{
			this.inviteListChanged(data.name);
		}
		this.platoonLayout.SetInvites(data.tags);
	}

	private void ClearInvites()
	{
		this.platoonLayout.SetInvites(null);
	}

	/// <summary>
	/// The blocker is shown while PlayerSettings reports inside cubes; nothing happens until
	/// SetPlatoonBlocker supplies a blocker.
	/// </summary>
	private void UpdateBlocker()
	{
		if (this.platoonBlocker != null)
		{
			bool isActive = this.PlayerSettings.HasInsideCubes();
			this.platoonBlocker.SetActive(isActive);
		}
	}

	private void DisableBlocker()
	{
		if (this.platoonBlocker != null)
		{
			this.platoonBlocker.SetActive(false);
		}
	}

	/// <summary>
	/// Reads the user id and strips a resolved prefix when present. Only an id without that prefix
	/// is stored in cachedUsername; a prefixed id is re-read and stripped on each call.
	/// </summary>
	public static string GetLocalUsername()
	{
		if (PlatoonInvitePresenter.cachedUsername == null)
		{
			string text = PlayerIOSession.GetInstance().GetUserId();
			string value = StringResolver.ResolveString(85319259);
			if (text.StartsWith(value))
			{
				return text.Substring(value.Length);
			}
			PlatoonInvitePresenter.cachedUsername = text;
		}
		return PlatoonInvitePresenter.cachedUsername;
	}

	/// <summary>
	/// Four members while PlayerStatus's timer runs, otherwise three. For example, with the timer
	/// off a platoon of 3 is full, and InviteByName reports PLATOON_IS_FULL.
	/// </summary>
	private int GetMaxPlatoonSize()
	{
		int result;
		if (this.PlayerStatus.IsTimerRunning())
		{
			result = 4;
		}
		else
		{
			result = 3;
		}
		return result;
	}

	/// <summary>
	/// Only the local leader of an existing platoon joins the room for the new game mode; the
	/// callback continues in OnLeaderSelected.
	/// </summary>
	private void OnPlatoonForModeChange(ChatMessage platoon)
	{
		if (platoon.HasPlatoon() && platoon.GetLeader() == PlatoonInvitePresenter.GetLocalUsername())
		{
			LobbyNetwork.GetInstance().JoinRoomForGameMode(this.InvitationState, this.GameModeService.GetGameMode(), new Action<string>(this.OnLeaderSelected));
		}
	}

	/// <summary>
	/// Shared by all instances; filled on the first GetLocalUsername call whose user id lacks the
	/// prefix.
	/// </summary>
	private static string cachedUsername;

	private Action<string> inviteReceived;

	private Action<string> inviteListChanged;

	private sealed class PlatoonJoinClosure
	{
		internal string targetName;

		internal PlatoonInvitePresenter owner;

		/// <summary>
		/// Throws with resolved messages when there is no platoon, when the local user is not the
		/// leader, or when targetName is not a member. Only after all three checks pass is
		/// IKickFromPlatoonRequest sent, and its reply goes to OnPlatoonJoined.
		/// </summary>
		internal void OnPlatoonJoinResult(ChatMessage platoon)
		{
			if (!platoon.HasPlatoon())
			{
				throw new Exception(StringResolver.ResolveString(85276609));
			}
			if (platoon.GetLeader() != PlatoonInvitePresenter.GetLocalUsername())
			{
				throw new Exception(StringResolver.ResolveString(85276640));
			}
			if (!platoon.HasMember(this.targetName))
			{
				throw new Exception(StringResolver.ResolveString(85276545));
			}
			this.owner.RequestFactory.Create<IKickFromPlatoonRequest, string>(this.targetName).SetAnswer(new ServiceAnswer<ChatMessage>(new Action<ChatMessage>(this.owner.OnPlatoonJoined), new Action<ServiceBehaviour>(this.owner.OnRequestFailed))).Execute();
		}
	}

	private sealed class QueueModeClosure
	{
		internal bool withBonus;

		internal PlatoonInvitePresenter presenter;

		/// <summary>
		/// Skipped when the user is in no platoon; otherwise it sends the local user's role,
		/// InQueue when withBonus is true and Ready when it is false.
		/// </summary>
		internal void OnModeResult(ChatMessage platoon)
		{
			if (platoon.HasPlatoon())
			{
				string userName = PlatoonInvitePresenter.GetLocalUsername();
				CubeEntry.MemberRole status;
				if (this.withBonus)
				{
					status = CubeEntry.MemberRole.InQueue;
				}
				else
				{
					status = CubeEntry.MemberRole.Ready;
				}
				BufPlatoonMemberStatusChange requestObject = new BufPlatoonMemberStatusChange(userName, status);
				this.presenter.RequestFactory.Create<IPlatoonMemberStatusRequest, BufPlatoonMemberStatusChange>(requestObject).SetAnswer(new ServiceAnswer<ChatMessage>(new Action<ChatMessage>(this.presenter.OnStatusUpdated), new Action<ServiceBehaviour>(this.presenter.OnRequestFailed))).Execute();
			}
		}
	}

	private sealed class PlatoonNameClosure
	{
		internal string playerName;

		internal PlatoonInvitePresenter presenter;

		/// <summary>
		/// Sets the ideal lobby only while the local user still leads an existing platoon;
		/// otherwise playerName is dropped without a message.
		/// </summary>
		internal void OnNameResult(ChatMessage platoon)
		{
			if (platoon.HasPlatoon() && platoon.GetLeader() == PlatoonInvitePresenter.GetLocalUsername())
			{
				this.presenter.RequestFactory.Create<ISetPlatoonIdealLobbyRequest, string>(this.playerName).SetAnswer(new ServiceAnswer<ChatMessage>(new Action<ChatMessage>(this.presenter.OnLeaderChanged), new Action<ServiceBehaviour>(this.presenter.OnRequestFailed))).Execute();
			}
		}
	}

	private sealed class InviteFlowClosure
	{
		internal string targetName;

		internal PlatoonInvitePresenter presenter;

		/// <summary>
		/// Checks run in order: inviting oneself, a full platoon (members at or above
		/// GetMaxPlatoonSize), and a target already in the platoon. Each failure shows its
		/// localized reason and stops. Without a platoon, only the self check applies.
		/// </summary>
		internal void OnInviteTarget(ChatMessage data)
		{
			if (this.targetName == PlatoonInvitePresenter.GetLocalUsername())
			{
				this.presenter.platoonLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(PlatoonErrorCode.USER_IS_SELF));
				return;
			}
			if (data.HasPlatoon())
			{
				if (data.GetMembers().Length >= this.presenter.GetMaxPlatoonSize())
				{
					this.presenter.platoonLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(PlatoonErrorCode.PLATOON_IS_FULL));
					return;
				}
				if (data.HasMember(this.targetName))
				{
					this.presenter.platoonLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(PlatoonErrorCode.ALREADY_INVITED));
					return;
				}
			}
			LobbyNetwork.GetInstance().JoinRoomForGameMode(this.presenter.InvitationState, this.presenter.GameModeService.GetGameMode(), new Action<string>(this.OnInviteIdResult));
		}

		/// <summary>
		/// Passes the string received from JoinRoomForGameMode to SendInvite as senderName.
		/// </summary>
		internal void OnInviteIdResult(string target)
		{
			this.presenter.SendInvite(this.targetName, target);
		}
	}

	private sealed class PlatoonLookupClosure
	{
		internal string name;

		internal PlatoonInvitePresenter presenter;

		/// <summary>
		/// The fetched data is unused; the lookup reply goes to OnPlatoonLookupResult and errors go
		/// to OnRequestFailed.
		/// </summary>
		internal void OnLookupResult(ChatMessage data)
		{
			this.presenter.RequestFactory.Create<IRequestOperation, string>(this.name).SetAnswer(new ServiceAnswer<ItemEntry>(new Action<ItemEntry>(this.presenter.OnPlatoonLookupResult), new Action<ServiceBehaviour>(this.presenter.OnRequestFailed))).Execute();
		}
	}
}
