/*
 * Drives the in-battle player stats table. It keeps one PlayerStatsEntry per robot in _playerData
 * and mirrors that list row by row into the BattleStatsPlayerLayout, so list index i maps to
 * widget i. SetLayout starts a chain: it subscribes to friend messages, then requests the friend
 * list, and that answer (or its failure) loads the robots and builds a row for each. Player ids
 * arrive later through the event bus and stat values through SetStatValue; both re-sort the list
 * and redraw every widget. Sorting is an in-place stable bubble sort, with several passes layered
 * to form the default order.
 */
using System;
using System.Collections.Generic;
using Simulation;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.ES.Legacy;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal class BattleStatsPresenter : PresenterBase, ComponentBase2, IGuiScreen, IWaitForFrameworkDestruction, IWaitForFrameworkInitialization, IComponent
{
	BattleStatsPlayerLayout _layout;
	/// <summary>
	/// One entry per robot from the inventory answer. The index in this list is also the widget
	/// index passed to _layout, so any reorder must be followed by RefreshAllWidgets.
	/// </summary>
	IList<PlayerStatsEntry> _playerData = new List<PlayerStatsEntry>();
	/// <summary>
	/// InGameStatId.None selects the layered default order in RefreshView; any other value sorts by
	/// that stat.
	/// </summary>
	InGameStatId _sortStatId;
	IList<BattleStatsSortButtonView> _sortButtons = new List<BattleStatsSortButtonView>();
	/// <summary>
	/// Shared direction flag that SortData passes to every comparer. SortByStat and SortDefault set
	/// it before they sort.
	/// </summary>
	bool _ascending;
	/// <summary>
	/// Friend state is keyed by display name, the same string stored in PlayerStatsEntry.Name, so
	/// the lookups in LoadPlayers and the Mark methods match rows by name.
	/// </summary>
	HashSet<string> _friends = new HashSet<string>();
	HashSet<string> _sentRequests = new HashSet<string>();
	HashSet<string> _pendingRequests = new HashSet<string>();
	/// <summary>
	/// Set only when the friend list answer arrives. If the request fails it stays false, and it is
	/// passed to the layout with every widget and friend status update.
	/// </summary>
	bool _friendListLoaded;
	MessageHub _messageHub;

	[Inject]
	public GuiScreenController GuiNavigator { private get; set; }

	[Inject]
	public BattleStatsServices StatsRequestFactory { private get; set; }

	[Inject]
	public TargetAssignments TeamResolver { private get; set; }

	[Inject]
	public GameStateHolder MatchState { private get; set; }

	[Inject]
	public ICursorMode CursorMode { get; set; }

	[Inject]
	public ICommandFactory SceneBuilder { private get; set; }

	[Inject]
	public IGameObjectFactory GameObjectFactory { get; set; }

	[Inject]
	public EventBusService EventBus { get; set; }

	[Inject]
	public FriendRequestService FriendRequests { private get; set; }

	[Inject]
	public IMapModel MessageHubSource { private get; set; }

	#region Screen Implementation

	/// <summary>
	/// The OK button is enabled only once MatchState has a result. RefreshView re-sorts and redraws
	/// the rows, so stats set while the screen was hidden show up now.
	/// </summary>
	public ScreenResult ShowScreen()
	{
		_layout.Show();
		_layout.SetOKButtonEnabled(MatchState.HasResult());
		RefreshView();
		if (MatchState.HasResult()) _layout.GameEnded();

		return ScreenResult.Shown;
	}

	public bool TryHideScreen()
	{
		if (!_layout.IsVisible())
			return false;

		_layout.Hide();

		return true;
	}

	public bool IsShowing()
	{
		// _layout is null until SetLayout runs, so the screen reports hidden rather than
		// dereferencing it.
		if (_layout == null)
			return false;

		return _layout.gameObject.activeSelf;
	}

	public GuiScreens ScreenId { get { return GuiScreens.BattleStatsScreen; } }

	public TopBarStyle TopBar { get { return TopBarStyle.FullScreenInterface; } }

	public ShortCutMode ShortcutPolicy { get { return ShortCutMode.NoKeyboardInputAllowed; } }

	public bool IsMatchOver { get { return MatchState.HasResult(); } }

	public void OpenScreen()
	{
		GuiNavigator.HandleGuiInput(GuiScreens.BattleStatsScreen, GuiInputType.Show);
	}

	public void CloseScreen()
	{
		GuiNavigator.HandleGuiInput(GuiScreens.BattleStatsScreen, GuiInputType.Hide);
	}
	#endregion

	/// <summary>
	/// The layout starts hidden. Rows are added only after the friend list answer, so the friend
	/// flags are known when each row is built.
	/// </summary>
	public void SetLayout(BattleStatsPlayerLayout layout)
	{
		_layout = layout;
		_layout.Hide();
		SubscribeToFriendMessages();
		RequestPlayerList();
	}

	public void OnDependenciesInjected()
	{
		EventBus.AddPlayerIdListener(OnPlayerIdAssigned);
	}

	public void RegisterSortButton(BattleStatsSortButtonView sf)
	{
		sf.ResetSorting();
		_sortButtons.Add(sf);
	}

	public void ResetOtherSortButtons(BattleStatsSortButtonView button)
	{
		foreach (BattleStatsSortButtonView bttn in _sortButtons)
		{
			if (bttn != button) bttn.ResetSorting();
		}
	}

	#region Engine calls

	public void OnFrameworkInitialized()
	{
		BuildView();
	}

	public void OnFrameworkDestroyed()
	{
		EventBus.RemovePlayerIdListener(OnPlayerIdAssigned);
		_playerData.Clear();
	}

	#endregion

	protected virtual void BuildView()
	{
		GameObjectFactory.Build(StringResolver.ResolveString(85247590));
	}

	void SubscribeToFriendMessages()
	{
		_messageHub = MessageHubSource.CreateMessageHub();
		_messageHub.Subscribe<FriendsUpdatedMessage, LabeledItems>((LabeledItems message) => OnFriendStatusChanged(message));
		// Invite messages go through the same status handling as friend updates, via
		// OnFriendInviteReceived.
		_messageHub.Subscribe<FriendInviteMessage, LabeledItems>(OnFriendInviteReceived);
	}

	/// <summary>
	/// Finds the item whose name equals the message label, applies only an Accepted or
	/// InvitePending status, then returns; any other status is ignored. If no item matches the
	/// label, the loop falls through to an error report that carries the label.
	/// </summary>
	void OnFriendStatusChanged(LabeledItems message)
	{
		for (int i = 0; i < message.Items.Count; i++)
		{
			if (message.Items[i].GetName() == message.Label)
			{
				switch (message.Items[i].GetStatus())
				{
					case FriendStatus.Accepted:
						MarkFriend(message.Label);
						break;
					case FriendStatus.InvitePending:
						MarkInvitePending(message.Label);
						break;
				}
				return;
			}
		}

		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add(StringResolver.ResolveString(85247509), message.Label);
		ErrorReporter.Report(StringResolver.ResolveString(85247494), PlayerIOSession.GetInstance().GetUserId(), null, data);
	}

	public void RequestPlayerList()
	{
		// On failure the error is reported and players still load, with empty friend sets and
		// _friendListLoaded left false, so the table fills either way.
		IServiceRequest contactListServiceRequest = FriendRequests.Create<FriendListRequest>().SetAnswer(new ServiceAnswer<IList<FriendEntry>>(
			OnFriendListReceived,
			(ServiceBehaviour error) =>
			{
				ErrorReporter.Report(error.errorTitle, error.errorBody, null, null);
				LoadPlayers();
			}
		));

		contactListServiceRequest.Execute();
	}

	void OnFriendListLoaded(IList<FriendEntry> list)
	{
		// Names with any other status are not stored. The three sets are filled before
		// LoadPlayers, so each new row gets its friend and request-sent flags.
		foreach (FriendEntry entry in list)
		{
			switch (entry.GetStatus())
			{
				case FriendStatus.Accepted:
					_friends.Add(entry.GetName());
					break;
				case FriendStatus.InvitePending:
					_pendingRequests.Add(entry.GetName());
					break;
				case FriendStatus.InviteSent:
					_sentRequests.Add(entry.GetName());
					break;
			}
		}

		_friendListLoaded = true;
		LoadPlayers();
	}

	void LoadPlayers()
	{
		InventoryRequest serviceRequest = StatsRequestFactory.Create<InventoryRequest>();

		serviceRequest.SetAnswer(new ServiceAnswer<ReadOnlyDictionary<string, RobotSaveData>>(
			(ReadOnlyDictionary<string, RobotSaveData> robots) =>
			{
				foreach (KeyValuePair<string, RobotSaveData> pair in robots)
				{
					string name = pair.Value.GetDisplayName();
					// The robot's Rank is stored as the row's TeamSlot, which the later team
					// checks pass to TeamResolver.IsPlayerAt.
					AddPlayer(name, pair.Value.Rank, pair.Value.Archetype, pair.Value.Weapon, _friends.Contains(name), _sentRequests.Contains(name));
				}

				_layout.SetOKButtonEnabled(false);
				_layout.PlaceOKButton();
			}));

		serviceRequest.Execute();
	}

	void AddPlayer(string name, int teamSlot, RobotClass robotClass, WeaponCategory weaponClass, bool isFriend, bool requestSent)
	{
		PlayerStatsEntry entry = new PlayerStatsEntry();
		// Every entry starts with the same nine stats at zero. Each widget therefore shows a full
		// row of labels before any value arrives, and SortByStat finds the stat on both entries it
		// compares.
		entry.Stats.Add(InGameStatId.Kill, 0u);
		entry.Stats.Add(InGameStatId.RobotDestroyed, 0u);
		entry.Stats.Add(InGameStatId.KillAssist, 0u);
		entry.Stats.Add(InGameStatId.DestroyedCubes, 0u);
		entry.Stats.Add(InGameStatId.HealCubes, 0u);
		entry.Stats.Add(InGameStatId.Score, 0u);
		entry.Stats.Add(InGameStatId.Points, 0u);
		entry.Stats.Add(InGameStatId.CurrentKillStreak, 0u);
		entry.Stats.Add(InGameStatId.BestKillStreak, 0u);
		entry.Name = name;
		entry.TeamSlot = teamSlot;
		entry.Icon = GetRobotIcon(robotClass, weaponClass);
		entry.IsFlying = IsFlyingRobot(robotClass);
		entry.IsFriend = isFriend;
		entry.RequestSent = requestSent;

		_playerData.Add(entry);
		_layout.AddWidget();
		// isNew forces isAlly to false in RefreshWidget for this first draw; later refreshes ask
		// TeamResolver.
		RefreshWidget(_playerData.Count - 1, true);
	}

	/// <summary>
	/// Rows are matched by display name, and only the first match gets the id. When
	/// TeamResolver.IsPlayerSlot accepts the id, every row is recoloured with this id as commander
	/// and the list is re-sorted in the default order with ascending false.
	/// </summary>
	void OnPlayerIdAssigned(string name, int playerId)
	{
		for (int i = 0; i < _playerData.Count; i++)
		{
			if (_playerData[i].Name == name)
			{
				_playerData[i].PlayerId = playerId;
				break;
			}
		}

		if (TeamResolver.IsPlayerSlot(playerId))
		{
			UpdateTeamColours(playerId);
			SortDefault(false);
		}
	}

	/// <summary>
	/// Only the first row with this PlayerId is updated; with no match nothing changes. The list is
	/// re-sorted only while visible, because ShowScreen refreshes anyway.
	/// </summary>
	public void SetStatValue(int playerId, InGameStatId statId, uint statValue)
	{
		int count = _playerData.Count;
		for (int i = 0; i < count; i++)
		{
			if (_playerData[i].PlayerId == playerId)
			{
				_playerData[i].Stats[statId] = statValue;
				break;
			}
		}
		if (_layout.IsVisible()) RefreshView();
	}

	void RefreshView()
	{
		switch (_sortStatId)
		{
			case InGameStatId.None:
				SortDefault(_ascending);
				break;
			default:
				SortByStat(_sortStatId, _ascending);
				break;
		}
	}

	public void RefreshAllWidgets()
	{
		for (int i = 0; i < _playerData.Count; i++)
		{
			RefreshWidget(i, false);
		}
	}

	public void UpdateTeamColours(int playerId)
	{
		int count = _playerData.Count;
		for (int i = 0; i < count; i++)
		{
			bool isCommander = _playerData[i].PlayerId == playerId;
			// isCommander is true only for the row whose PlayerId equals the argument; the team
			// flag comes from that row's TeamSlot.
			_layout.SetTeamColour(i, isCommander, TeamResolver.IsPlayerAt(_playerData[i].TeamSlot));
		}
	}

	void RefreshWidget(int index, bool isNew)
	{
		PlayerStatsEntry entry = _playerData[index];
		bool isAlly = !isNew && TeamResolver.IsPlayerAt(entry.TeamSlot);

		_layout.UpdatePlayerWidget(index, TeamResolver.IsPlayerSlot(entry.PlayerId), isAlly, entry.Name, entry.IsFlying, entry.Icon, entry.IsFriend, entry.RequestSent, _friendListLoaded);

		// Every stat the entry holds is written, so after a reorder the labels at this index
		// follow the entry now stored there.
		foreach (KeyValuePair<InGameStatId, uint> pair in entry.Stats)
		{
			_layout.SetStatsLabel(index, pair.Key, pair.Value);
		}
	}

	public void AddFriend(string id)
	{
		// A name in _pendingRequests gets a SendInviteRequest and is shown as a friend at once;
		// any other name gets a SendFriendRequest and is shown as request sent. In both branches
		// the row changes right after Execute without waiting for the answer, and a failed answer
		// opens the standard error window.
		if (_pendingRequests.Contains(id))
		{
			IServiceRequest playerRequest = FriendRequests.Create<SendInviteRequest, string>(id).SetAnswer(new ServiceAnswer<IList<FriendEntry>>(
					delegate (IList<FriendEntry> list)
					{
					},
					FriendRequestFail
				));

			playerRequest.Execute();

			MarkFriend(id);
		}
		else
		{
			IServiceRequest playerRequest = FriendRequests.Create<SendFriendRequest, string>(id).SetAnswer(new ServiceAnswer<IList<FriendEntry>>(
					FriendRequestSucceeded,
					FriendRequestFail
				));

			playerRequest.Execute();

			MarkFriendSent(id);
		}
	}

	void FriendRequestSucceeded(IList<FriendEntry> list)
	{
	}

	void FriendRequestFail(ServiceBehaviour behavior)
	{
		ErrorWindow.ShowStandardErrorWindow(behavior);
	}

	/// <summary>
	/// A name is added to _sentRequests only when a row with it exists; the widget is then shown as
	/// not a friend with the request sent.
	/// </summary>
	public void MarkFriendSent(string id)
	{
		int count = _playerData.Count;
		for (int i = 0; i < count; i++)
		{
			if (_playerData[i].Name == id)
			{
				_sentRequests.Add(id);
				_playerData[i].RequestSent = true;
				_layout.UpdateFriendStatus(i, false, true, _friendListLoaded);
				break;
			}
		}
	}

	/// <summary>
	/// Records the pending invite only when a row with this name exists. The widget is not redrawn
	/// here, but AddFriend reads the set to choose the request type.
	/// </summary>
	public void MarkInvitePending(string id)
	{
		int count = _playerData.Count;
		for (int i = 0; i < count; i++)
		{
			if (_playerData[i].Name == id)
			{
				_pendingRequests.Add(id);
				break;
			}
		}
	}

	/// <summary>
	/// Clears both request sets for the name and flips the row to friend with no request sent.
	/// </summary>
	public void MarkFriend(string id)
	{
		int count = _playerData.Count;
		for (int i = 0; i < count; i++)
		{
			if (_playerData[i].Name == id)
			{
				_sentRequests.Remove(id);
				_pendingRequests.Remove(id);
				_playerData[i].RequestSent = false;
				_playerData[i].IsFriend = true;
				_layout.UpdateFriendStatus(i, true, false, _friendListLoaded);
				break;
			}
		}
	}

	public bool IsFlyingRobot(RobotClass robotClass)
	{
		// Seven classes count as flying; the flag feeds the SortByFlying pass and the widget.
		return robotClass == RobotClass.PlasmaBomber || robotClass == RobotClass.RailFlier ||
			   robotClass == RobotClass.Interceptor || robotClass == RobotClass.NanoFlier ||
			   robotClass == RobotClass.TeslaFlier || robotClass == RobotClass.ScoutFlier ||
			   robotClass == RobotClass.MegabotFlier;
	}

	public RobotClassIcon GetRobotIcon(RobotClass robotClass, WeaponCategory weaponClass)
	{
		// The order of checks matters. The megabot test runs first, so MegabotFlier gets the
		// Megabot icon, and Interceptor and unknown map to SMG before the weapon is read. For
		// example, RailFlier with RailGun gives Rail, Scout with any weapon gives NoWeapon, and an
		// unlisted weapon also gives NoWeapon.
		if (robotClass == RobotClass.MegabotFlier || robotClass == RobotClass.MegabotGround)
			return RobotClassIcon.Megabot;

		if (robotClass == RobotClass.unknown || robotClass == RobotClass.SMGDrone ||
		    robotClass == RobotClass.Interceptor || robotClass == RobotClass.SMGHover ||
		    robotClass == RobotClass.SMGCruiser || robotClass == RobotClass.SMGWalker ||
		    robotClass == RobotClass.SMGTank || robotClass == RobotClass.SMGRotor)
			return RobotClassIcon.SMG;

		if (robotClass == RobotClass.Scout || weaponClass == WeaponCategory.NotAWeapon)
			return RobotClassIcon.NoWeapon;

		return
			weaponClass == WeaponCategory.PlasmaCannon ? RobotClassIcon.Plasma :
			weaponClass == WeaponCategory.RailGun ? RobotClassIcon.Rail :
			weaponClass == WeaponCategory.TeslaRam ? RobotClassIcon.Tesla :
			weaponClass == WeaponCategory.NanoBeam ? RobotClassIcon.Medic : RobotClassIcon.NoWeapon;
	}

	#region Sorting Methods

	// Sorting Method triggered by the Layout buttons
	public void SortByStat(InGameStatId id, bool ascending)
	{
		// The choice is stored so RefreshView repeats the same sort when stats change.
		_ascending = ascending;
		_sortStatId = id;

		// With asc true, a larger first value returns 1 and is swapped behind, giving smallest
		// first. With asc false, values 5 then 3 return -1 and stay, giving largest first.
		SortData(delegate (PlayerStatsEntry p1, PlayerStatsEntry p2, bool asc, InGameStatId tempId)
		{
			if (p1.Stats[tempId] > p2.Stats[tempId])
				return asc ? 1 : -1;
			if (p1.Stats[tempId] < p2.Stats[tempId])
				return asc ? -1 : 1;
			return 0;
		}, _sortStatId);
		RefreshAllWidgets();
	}

	// Sorting Methods triggered by the Sort button
	public void SortDefault(bool ascending)
	{
		// The four passes rely on SortData being stable: each later pass keeps the earlier order
		// among ties. The final order is therefore by team, then robot icon, then flying, then
		// name, and names always run A to Z because SortByPlayerName ignores the direction.
		_ascending = ascending;
		_sortStatId = InGameStatId.None;

		// Sorting by Username
		SortData(SortByPlayerName, InGameStatId.None);
		// Sorting by flying robots
		SortData(SortByFlying, InGameStatId.None);
		// Sorting by RobotIcon
		SortData(SortByRobot, InGameStatId.None);
		// Sorting by Team
		SortData(SortByTeam, InGameStatId.None);
		RefreshAllWidgets();
	}

	int SortByTeam(
		PlayerStatsEntry p1,
		PlayerStatsEntry p2,
		bool ascending,
		InGameStatId tempId)
	{
		bool p1Ally = TeamResolver.IsPlayerAt(p1.TeamSlot);
		bool p2Ally = TeamResolver.IsPlayerAt(p2.TeamSlot);

		// With ascending false, an ally ahead of a non-ally returns -1 and stays, so allies come
		// first; ascending true puts them last.
		if (p1Ally && !p2Ally)
			return ascending ? 1 : -1;
		if (!p1Ally && p2Ally)
			return ascending ? -1 : 1;
		return 0;
	}

	// Sorting by Username
	int SortByPlayerName(
		PlayerStatsEntry p1,
		PlayerStatsEntry p2,
		bool ascending,
		InGameStatId tempId)
	{
		// Case-insensitive comparison; the direction argument is not used.
		return String.Compare(p1.Name, p2.Name, true);
	}

	// Sorting by flying robots
	int SortByFlying(
		PlayerStatsEntry p1,
		PlayerStatsEntry p2,
		bool ascending,
		InGameStatId tempId)
	{
		// Non-zero only when exactly one of the two flies; with ascending false, flying robots
		// move ahead.
		bool p1Flying = (p1.IsFlying && !p2.IsFlying);
		bool p2Flying = (!p1.IsFlying && p2.IsFlying);
		if (p1Flying)
			return ascending ? 1 : -1;
		if (p2Flying)
			return ascending ? -1 : 1;
		return 0;
	}

	// Sorting by Robot
	int SortByRobot(
		PlayerStatsEntry p1,
		PlayerStatsEntry p2,
		bool ascending,
		InGameStatId tempId)
	{
		// Compares the RobotClassIcon enum values, so the order follows their underlying numbers,
		// largest first when ascending is false.
		if (p1.Icon > p2.Icon)
			return ascending ? 1 : -1;
		if (p1.Icon < p2.Icon)
			return ascending ? -1 : 1;
		return 0;
	}

	/// <summary>
	/// Shared shape of the comparers; only the SortByStat comparer reads tempId.
	/// </summary>
	delegate int PlayerComparer(
		PlayerStatsEntry p1,
		PlayerStatsEntry p2,
		bool ascending,
		InGameStatId tempId);

	// This is a bubble sorting algorithm
	void SortData(PlayerComparer sortDelegate, InGameStatId statId)
	{
		// Each pass swaps neighbours whose comparer result is above zero and remembers the last
		// swap. Everything after that point is already in order, so the next pass stops there, and
		// the loop ends after a pass with no swap. Ties are never swapped. Example: [3,1,2]
		// ascending becomes [1,2,3] in one pass with lastSwap 2, then a pass with no swap ends it.
		// Empty or single-entry lists make no comparisons.
		int n = _playerData.Count;
		do
		{
			int lastSwap = 0;
			for (int i = 1; i <= n - 1; i++)
			{
				if (sortDelegate(_playerData[i - 1], _playerData[i], _ascending, statId) > 0)
				{
					PlayerStatsEntry replace = _playerData[i - 1];
					_playerData[i - 1] = _playerData[i];
					_playerData[i] = replace;
					lastSwap = i;
				}
			}
			n = lastSwap;
		} while (n != 0);
	}
	#endregion

	public void ExitToLobby()
	{
		// The screen is hidden through the navigator before the BonusFlushCommand is built and
		// run.
		CloseScreen();

		BonusFlushCommand command = SceneBuilder.Build<BonusFlushCommand>();

		command.Execute();
	}

	void OnFriendInviteReceived(LabeledItems message)
	{
		OnFriendStatusChanged(message);
	}

	void OnFriendListReceived(IList<FriendEntry> list)
	{
		OnFriendListLoaded(list);
	}

	/// <summary>
	/// The explicit IGuiScreen members forward to the public screen methods above, so both paths
	/// behave the same.
	/// </summary>
	GuiScreens IGuiScreen.GetScreen() { return ScreenId; }
	TopBarStyle IGuiScreen.GetTopBarStyle() { return TopBar; }
	ShortCutMode IGuiScreen.GetShortCutMode() { return ShortcutPolicy; }
	ScreenResult IGuiScreen.Open() { return ShowScreen(); }
	bool IGuiScreen.Close() { return TryHideScreen(); }
	bool IGuiScreen.IsOpen() { return IsShowing(); }
}
