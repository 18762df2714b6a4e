/*
 * Watches in-match events and per-frame positions, and turns notable moments into named events
 * whose payloads are concatenated strings, sent through a native game-events call.
 * OnDependenciesInjected turns the collector on only when a given process is running, then
 * subscribes handlers to the injected event sources. Tick advances throttle timers every frame and
 * runs timer-based and proximity checks. The handlers and Tick share dictionaries and sets keyed
 * by player number (recent hits, nearby players, players on base, low-health marks, accumulated
 * damage), so one path can suppress or add to another's events. Every outgoing event goes through
 * SendEvent, which stops sending once the app-close callback has fired.
 */
using OWGameEvents;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.Ticker;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using UnityEngine;

/// <summary>
/// Registered as an ITickable, so the ticker calls Tick; all work is skipped until
/// OnDependenciesInjected sets _isEnabled.
/// </summary>
public class OWRunTimeDataCollector : ComponentBase2, ITickable
{
	/// <summary>
	/// Static scratch lists that Tick reuses to collect keys of _hitByMineTimer to remove or
	/// advance, because a Dictionary cannot be changed while it is being enumerated.
	/// </summary>
	static List<int> pendingRemove = new List<int>();
	static List<int> pendingIncrease = new List<int>();

	/// <summary>
	/// Shared payload buffer for SendEvent, reset to length zero before each use.
	/// </summary>
	static StringBuilder _dataStringBuilder = new StringBuilder();

	/// <summary>
	/// Set to false by OnAppClosed; after that SendEvent drops every event.
	/// </summary>
	bool _sendEvents = true;
	/// <summary>
	/// Players found within 150 units of the local team base at the last Tick; OnTargetDamage
	/// reports hits on these players.
	/// </summary>
	HashSet<int> _playersOnBase = new HashSet<int>();
	/// <summary>
	/// Maps a player from the local slot's occupants to the players currently within 50 units of
	/// them; a missing or empty set means the next approach raises a proximity event.
	/// </summary>
	Dictionary<int, HashSet<int>> _closebyPlayers = new Dictionary<int, HashSet<int>>();

	/// <summary>
	/// Attacker to the last target it damaged on the branch where the target is outside the local
	/// slot; OnTargetDamage reads it back, keyed by the player being hit, to find whom that player
	/// last hit.
	/// </summary>
	Dictionary<int, int> _hitByMissile = new Dictionary<int, int>();
	/// <summary>
	/// Seconds since each target was last hit through OnTargetAttack; repeat hits reset it to 0,
	/// and once it reaches 0.5 s Tick sends one closing event and drops the entry.
	/// </summary>
	Dictionary<int, float> _hitByMineTimer = new Dictionary<int, float>();

	/// <summary>
	/// Targets already reported below a 0.25 progress ratio, so the low-health event fires once per
	/// dip; entries are removed when the ratio climbs back above 0.25 or OnPlayersInRange fires for
	/// that player.
	/// </summary>
	HashSet<int> _lowHealthPlayers = new HashSet<int>();

	/// <summary>
	/// Running team-base totals, set by OnTeamChanged and increased by the percent-changed handler.
	/// </summary>
	int _currPlayerScore;
	int _currAIScore;
	/// <summary>
	/// One quarter of the score given to OnTeamChanged (score / 4, so 200 gives 50); score updates
	/// are sent only while the running total is below this value.
	/// </summary>
	int _halfScoreToLead;
	int _halfAIScoreToLead;

	/// <summary>
	/// Throttle timers that start at 5 so the first qualifying event can fire at once; Tick
	/// advances them, sending resets them to 0, and another event is allowed after 5 seconds.
	/// OnCubesDamaged and the percent-changed handler share them.
	/// </summary>
	float _playerPosTimer = 5.0f;
	float _aiPosTimer = 5.0f;

	/// <summary>
	/// Limits the flush of _playerInRangeCheck in Tick to at most once per second.
	/// </summary>
	float _playerPosUpdateTimer;

	/// <summary>
	/// Attacker to (target to summed damage), filled by OnTargetDamage and emptied by Tick on each
	/// flush.
	/// </summary>
	Dictionary<int, Dictionary<int, float>> _playerInRangeCheck = new Dictionary<int, Dictionary<int, float>>();

	[Inject]
	internal TargetAssignments TeamState
	{
		private get; set;
	}
	[Inject]
	internal IPlayerStatsTracker PlayerEvents
	{
		private get; set;
	}
	[Inject]
	internal TargetProgressTracker ScoreEvents
	{
		private get; set;
	}
	[Inject]
	internal LifeEventSource LifeEvents
	{
		private get; set;
	}
	[Inject]
	internal ActionBridge PlayerNames
	{
		private get; set;
	}
	[Inject]
	internal ButtonService TeamEvents
	{
		private get; set;
	}
	[Inject]
	internal TargetTransformRegistry Transforms
	{
		private get; set;
	}
	[Inject]
	internal DecayTimer GameClock
	{
		get; set;
	}
	[Inject]
	internal OwGameEventsBridge AppEvents
	{
		private get; set;
	}
	[Inject]
	internal ComponentEvents ComponentEvents
	{
		private get; set;
	}
	[Inject]
	internal TargetIndexTable TeamLookup
	{
		private get; set;
	}

	bool _isEnabled;

	/// <summary>
	/// If the process check fails, no handlers are registered and Tick returns early, so the
	/// instance stays inert for its lifetime.
	/// </summary>
	public void OnDependenciesInjected()
	{
		_isEnabled = ProcessChecker.IsProcessRunning(Resolve(85278941));
		if (!_isEnabled)
			return;

		RegisterToEvents();

		AppEvents.AddCloseCallback(OnAppClosed);
	}

	/// <summary>
	/// Subscribes all handlers; the component-created hook attaches to rail gun groups and
	/// scene-event nodes as they are created, so nodes created before this runs are not seen.
	/// </summary>
	void RegisterToEvents()
	{
		ComponentEvents.AddOnCreated((ControllerBase node) =>
		{
			if (node is IRailGunGroup)
			{
				IRailGunGroup railGunGroup = (IRailGunGroup)node;
				railGunGroup.AddOnActivated(OnRailGunActivated);
				railGunGroup.AddOnDeactivated(OnRailGunDeactivated);
			}
			else if (node is SceneEvents)
			{
				SceneEvents sceneEvents = (SceneEvents)node;
				sceneEvents.AddOnEnded(() =>
				{
					string eventname = Resolve(85269919);
					string[] data = new string[]{ Resolve(85270543)
												, Resolve(85270561), GameClock.GetGameTime().ToString()
												, Resolve(85270743) };

					SendEvent(eventname, data);
				});
			}
		});

		ScoreEvents.AddPointsChangedListener(OnPointsChanged);
		PlayerEvents.AddRangeListener(OnPlayersInRange);

		LifeEvents.AddOnEnemySpotted((int playerNum) =>
		{
			string eventname = Resolve(85271238);
			string[] data = new string[]{ Resolve(85270543)
										, Resolve(85271274), Resolve(85318680), PlayerNames.GetName(playerNum), Resolve(85318680)
										, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
										, Resolve(85270743) };

			SendEvent(eventname, data);
		});

		LifeEvents.AddOnSpottedMarkerShown((int playerNum) =>
		{
			string eventname = Resolve(85271186);
			string[] data = new string[]{ Resolve(85270543)
										, Resolve(85271174), Resolve(85318680), PlayerNames.GetName(playerNum), Resolve(85318680)
										, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
										, Resolve(85270743) };

			SendEvent(eventname, data);
		});

		TeamEvents.AddOnCubesDamaged(OnCubesDamaged);
		// Only destructions flagged for reporting produce an event, and the event name depends on
		// whether the slot matches the local player's base.
		TeamEvents.AddOnCubesDestroyed((int playerNum, int slot, FasterList<CubeData> cubes, bool report) =>
		{
			if (report)
			{
				if (TeamState.IsSameSlotAsPlayer(TargetType.TeamBase, slot))
				{
					string eventname = Resolve(85269875);
					string[] data = new string[]{ Resolve(85270543)
												, Resolve(85270762), Resolve(85318680), PlayerNames.GetName(playerNum), Resolve(85318680)
												, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
												, Resolve(85270743) };

					SendEvent(eventname, data);
				}
				else
				{
					string eventname = Resolve(85269787);
					string[] data = new string[]{ Resolve(85270543)
												, Resolve(85270762), Resolve(85318680), PlayerNames.GetName(playerNum), Resolve(85318680)
												, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
												, Resolve(85270743) };

					SendEvent(eventname, data);
				}
			}
		});

		ScoreEvents.AddTeamChangedListener(OnTeamChanged);

		// Only TeamBase changes count. The value is added to the local or the AI running total,
		// and an update is sent only while that total is under its quarter threshold and its timer
		// is at least 5. Example: threshold 50, total 40, timer 6.2 sends the update and resets
		// the timer to 0.
		ScoreEvents.AddPercentChangedListener((TargetType type, int slot, int value, float percent) =>
		{
			if (type == TargetType.TeamBase)
			{
				if (TeamState.IsSameSlotAsPlayer(type, slot))
				{
					_currPlayerScore += value;

					// Send player score update
					if (_currPlayerScore < _halfScoreToLead && _playerPosTimer >= 5)
					{
						string eventname = Resolve(85269766);
						string[] data = new string[]{ Resolve(85270543)
													, Resolve(85270561), GameClock.GetGameTime().ToString()
													, Resolve(85270743) };

						SendEvent(eventname, data);
						_playerPosTimer = 0;
					}
				}
				else
				{
					_currAIScore += value;

					// Send bot score update
					if (_currAIScore < _halfAIScoreToLead && _aiPosTimer >= 5)
					{
						string eventname = Resolve(85269805);
						string[] data = new string[]{ Resolve(85270543)
													, Resolve(85270561), GameClock.GetGameTime().ToString()
													, Resolve(85270743) };

						SendEvent(eventname, data);
						_aiPosTimer = 0;
					}
				}
			}
		});
	}

	/// <summary>
	/// The timers advance even when the checks below are skipped; those checks need a player slot,
	/// some targets, and at least two indexed team bases.
	/// </summary>
	public void Tick(float deltaSec)
	{
		if (!_isEnabled)
			return;

		_playerPosTimer += deltaSec;
		_aiPosTimer += deltaSec;
		_playerPosUpdateTimer += deltaSec;

		if (TeamState.HasPlayerSlot() && TeamState.HasAnyTargets() && TeamLookup.ExtraCount(TargetType.TeamBase) >= 2)
		{
			pendingRemove.Clear();
			pendingIncrease.Clear();

			// Uses the projected time kvp.Value + deltaSec. For example 0.45 + 0.1 = 0.55 reaches
			// 0.5, so the closing event is sent and the key is queued for removal; otherwise it is
			// queued to advance.
			foreach (KeyValuePair<int, float> kvp in _hitByMineTimer)
			{
				float newTime = kvp.Value + deltaSec;
				if (newTime >= 0.5f)
				{
					if (!TeamState.IsPlayerSlot(kvp.Key))
					{
						string eventname = Resolve(85270552);
						string[] data = new String[]{ Resolve(85270543)
													, Resolve(85270532), Resolve(85318680), PlayerNames.GetName(kvp.Key), Resolve(85318680)
													, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
													, Resolve(85270743) };

						SendEvent(eventname, data);
					}
					else
					{
						string eventname = Resolve(85270732);
						string[] data = new String[]{ Resolve(85270543)
													, Resolve(85270762), Resolve(85318680), PlayerNames.GetName(kvp.Key), Resolve(85318680)
													, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
													, Resolve(85270743) };

						SendEvent(eventname, data);
					}
					pendingRemove.Add(kvp.Key);
				}
				else
				{
					pendingIncrease.Add(kvp.Key);
				}
			}

			// Changes are applied only after the enumeration ends, because changing the dictionary
			// inside the foreach would throw.
			for (int i = pendingRemove.Count - 1; i >= 0; i--)
			{
				_hitByMineTimer.Remove(pendingRemove[i]);
			}

			for (int i = pendingIncrease.Count - 1; i >= 0; i--)
			{
				int key = pendingIncrease[i];
				_hitByMineTimer[key] = _hitByMineTimer[key] + deltaSec;
			}

			// The local base transform is found through slot, then extra index, then transform;
			// the same index lookup maps each player number to its transform below.
			List<int> playersAlive = TeamState.GetAvailableTargets(TargetType.Player);
			int playerSlot = TeamState.GetTargetSlot(TargetType.Player, TeamState.GetPlayerSlot());
			int baseIndex = TeamLookup.GetExtra(TargetType.TeamBase, playerSlot);
			Transform baseTrans = Transforms.Get(TargetType.TeamBase, baseIndex);

			for (int i = playersAlive.Count - 1; i >= 0; i--)
			{
				int player1 = playersAlive[i];
				int player1Index = TeamLookup.GetExtra(TargetType.Player, player1);
				Transform c1Trans = Transforms.Get(TargetType.Player, player1Index);
				// Compares squared distance with 150 squared, so no square root is needed; the set
				// is changed only when the on-base state flips.
				bool isOnBase = Vector3.SqrMagnitude(baseTrans.position - c1Trans.position) < 150f * 150f;
				if (isOnBase && !_playersOnBase.Contains(player1))
				{
					_playersOnBase.Add(player1);
				}
				else if (!isOnBase && _playersOnBase.Contains(player1))
				{
					_playersOnBase.Remove(player1);
				}
			}

			// Each occupant of the local player's slot is compared against every available player
			// at the 50-unit radius.
			ReadOnlyCollection<int> enemyPlayersAlive = TeamState.GetOccupants(TargetType.Player, playerSlot);
			for (int i = enemyPlayersAlive.Count - 1; i >= 0; i--)
			{
				int player2 = enemyPlayersAlive[i];
				int player2Index = TeamLookup.GetExtra(TargetType.Player, player2);
				Transform c2Trans = Transforms.Get(TargetType.Player, player2Index);

				for (int j = playersAlive.Count - 1; j >= 0; j--)
				{
					int player1 = playersAlive[j];
					int player1Index = TeamLookup.GetExtra(TargetType.Player, player1);

					float dist = Vector3.SqrMagnitude(c2Trans.position - Transforms.Get(TargetType.Player, player1Index).position);

					HashSet<int> listOfPlayersInRange;
					if (dist < 50f * 50f)
					{

						// TryGetValue leaves the set null when the key is missing, hence the null
						// check; the event fires only when nobody was in range before, so it marks
						// a first approach rather than every frame.
						if ((!_closebyPlayers.TryGetValue(player2, out listOfPlayersInRange) || listOfPlayersInRange.Count == 0))
						{
							if (listOfPlayersInRange == null)
							{
								listOfPlayersInRange = new HashSet<int>();
								_closebyPlayers.Add(player2, listOfPlayersInRange);
							}

							string eventname = Resolve(85270686);
							string[] data = new String[]{ Resolve(85270543)
														, Resolve(85270661), Resolve(85318680), PlayerNames.GetName(player2), Resolve(85318680)
														, Resolve(85270568), Resolve(85270699), Resolve(85318680), PlayerNames.GetName(player1), Resolve(85318680)
														, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
														, Resolve(85270743) };

							SendEvent(eventname, data);
						}
						if (!listOfPlayersInRange.Contains(player1))
						{
							listOfPlayersInRange.Add(player1);
						}
					}
					else if (_closebyPlayers.TryGetValue(player2, out listOfPlayersInRange))
					{
						listOfPlayersInRange.Remove(player1);
					}
				}
			}

			// Once a second, each accumulated attacker/target sum is sent, with the event chosen
			// by whether the target is in the local slot; the map is then cleared and the timer
			// reset.
			if (_playerPosUpdateTimer >= 1 && _playerInRangeCheck.Count > 0)
			{
				var e = _playerInRangeCheck.GetEnumerator();
				while (e.MoveNext())
				{
					var e2 = e.Current.Value.GetEnumerator();
					while (e2.MoveNext())
					{
						if (TeamState.IsPlayerSlot(e2.Current.Key))
						{
							string eventname = Resolve(85271385);
							string[] data = new String[]{ Resolve(85270543)
														, Resolve(85271372), e2.Current.Value.ToString()
														, Resolve(85270568), Resolve(85270762), Resolve(85318680), PlayerNames.GetName(e.Current.Key), Resolve(85318680)
														, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
														, Resolve(85270743) };

							SendEvent(eventname, data);
						}
						else
						{
							string eventname = Resolve(85271402);
							string[] data = new String[]{ Resolve(85270543)
														, Resolve(85271372), e2.Current.Value.ToString()
														, Resolve(85270568), Resolve(85270532), Resolve(85318680), PlayerNames.GetName(e2.Current.Key), Resolve(85318680)
														, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
														, Resolve(85270743) };

							SendEvent(eventname, data);
						}
					}
				}
				_playerInRangeCheck.Clear();
				_playerPosUpdateTimer = 0;
			}
		}
	}

	/// <summary>
	/// The sign of damage chooses the path: positive goes to OnTargetAttack, negative to
	/// OnTargetDamage, and zero is ignored.
	/// </summary>
	void OnPointsChanged(int clientPlayerNum, int targetNum, int damage, TargetType type)
	{
		bool isMine = TeamState.IsPlayerSlot(clientPlayerNum);
		bool isAttackedAMine = TeamState.IsPlayerSlot(targetNum);

		_dataStringBuilder.Length = 0;

		if (damage > 0)
		{
			OnTargetAttack(clientPlayerNum, targetNum, damage, type, isMine, isAttackedAMine);
		}
		else if (damage < 0)
		{
			OnTargetDamage(clientPlayerNum, targetNum, damage, isMine, isAttackedAMine);
		}
	}

	void OnTargetAttack(int clientPlayerNum, int targetNum, int damage, TargetType type, bool isMine, bool isAttackedAMine)
	{
		// The low-health mark is cleared once the ratio rises above 0.25, so a later drop can
		// report again.
		if (_lowHealthPlayers.Contains(targetNum) && ScoreEvents.GetProgressRatio(targetNum) > 0.25f)
		{
			_lowHealthPlayers.Remove(targetNum);
		}

		if (isMine || isAttackedAMine)
		{
			// For hits involving the local slot (FusionShield excepted), only the first hit of a
			// burst sends an event; later hits reset the timer to 0, so Tick's closing event waits
			// for 0.5 s without hits.
			if (type != TargetType.FusionShield)
			{
				if (!_hitByMineTimer.ContainsKey(targetNum))
				{
					if (isMine)
					{
						string eventname = Resolve(85271155);
						string[] data = new string[]{ Resolve(85270543)
													, Resolve(85271143), damage.ToString()
													, Resolve(85270568), Resolve(85270532), Resolve(85318680), PlayerNames.GetName(targetNum), Resolve(85318680)
													, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
													, Resolve(85270743) };

						SendEvent(eventname, data);
					}
					else
					{
						string eventname = Resolve(85271055);
						string[] data = new string[]{ Resolve(85270543)
													, Resolve(85271143), damage.ToString()
													, Resolve(85270568), Resolve(85270762), Resolve(85318680), PlayerNames.GetName(clientPlayerNum), Resolve(85318680)
													, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
													, Resolve(85270743) };

						SendEvent(eventname, data);
					}
					_hitByMineTimer.Add(targetNum, 0f);
				}
				else
				{
					_hitByMineTimer[targetNum] = 0f;
				}
			}
		}
	}

	void OnTargetDamage(int clientPlayerNum, int targetNum, int damage, bool isMine, bool isAttackedAMine)
	{
		// If the target is in the local slot: report its low health once, then add the damage to
		// the attacker/target sum for Tick's next flush.
		if (isAttackedAMine)
		{
			if (ScoreEvents.GetProgressRatio(targetNum) < 0.25f && !_lowHealthPlayers.Contains(targetNum))
			{
				string eventname = Resolve(85271321);
				string[] data = new string[]{ Resolve(85270543)
											, Resolve(85271297), (ScoreEvents.GetProgressRatio(targetNum) * 100f).ToString()
											, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
											, Resolve(85270743) };

				SendEvent(eventname, data);

				_lowHealthPlayers.Add(targetNum);
			}

			if (!_playerInRangeCheck.ContainsKey(clientPlayerNum))
			{
				_playerInRangeCheck.Add(clientPlayerNum, new Dictionary<int, float>());
			}

			if (!_playerInRangeCheck[clientPlayerNum].ContainsKey(targetNum))
			{
				_playerInRangeCheck[clientPlayerNum].Add(targetNum, 0f);
			}

			Dictionary<int, float> temp = _playerInRangeCheck[clientPlayerNum];
			int index = targetNum;
			// Damage is negative on this path, so the sum grows more negative, for example -10
			// then -15 gives -25.
			temp[index] = temp[index] + damage;
		}
		else
		{
			// If the attacker is in the local slot, the target gets the enemy low-health event and
			// the same accumulation.
			if (isMine)
			{
				if (ScoreEvents.GetProgressRatio(targetNum) < 0.25f && !_lowHealthPlayers.Contains(targetNum))
				{
					SendEnemyLowHealth(targetNum);

					_lowHealthPlayers.Add(targetNum);
				}

				if (!_playerInRangeCheck.ContainsKey(clientPlayerNum))
				{
					_playerInRangeCheck.Add(clientPlayerNum, new Dictionary<int, float>());
				}

				if (!_playerInRangeCheck[clientPlayerNum].ContainsKey(targetNum))
				{
					_playerInRangeCheck[clientPlayerNum].Add(targetNum, 0f);
				}

				Dictionary<int, float> temp = _playerInRangeCheck[clientPlayerNum];
				int index = targetNum;
				temp[index] = temp[index] + damage;
			}
			else if (ScoreEvents.GetProgressRatio(targetNum) < 0.25f && !_lowHealthPlayers.Contains(targetNum))
			{
				if (!TeamState.IsSameSlotAsPlayer(TargetType.Player, targetNum))
				{
					SendEnemyLowHealth(targetNum);

					_lowHealthPlayers.Add(targetNum);
				}
			}

			// Records that this attacker last hit this target, for the check below.
			_hitByMissile[clientPlayerNum] = targetNum;
		}

		// A hit on a player near the local base reports the attacker.
		if (_playersOnBase.Contains(targetNum))
		{
			string eventname = Resolve(85271546);
			string[] data = new string[]{ Resolve(85270543)
										, Resolve(85271526), Resolve(85318680), PlayerNames.GetName(clientPlayerNum), Resolve(85318680)
										, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
										, Resolve(85270743) };

			SendEvent(eventname, data);
		}

		// Looks up whom the current target last hit; if the target is within 50 units of that
		// player and the attacker is someone else, a third-party event is sent.
		int targetPlayerNum = -1;
		if (_hitByMissile.TryGetValue(targetNum, out targetPlayerNum))
		{
			HashSet<int> temp2 = null;
			if (_closebyPlayers.TryGetValue(targetPlayerNum, out temp2) && temp2.Contains(targetNum))
			{
				if (clientPlayerNum != targetPlayerNum)
				{
					string eventname = Resolve(85271437);
					string[] data = new string[]{ Resolve(85270543)
												, Resolve(85271470), Resolve(85318680), PlayerNames.GetName(clientPlayerNum), Resolve(85318680)
												, Resolve(85270568), Resolve(85271114), Resolve(85318680), PlayerNames.GetName(targetPlayerNum), Resolve(85318680)
												, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
												, Resolve(85270743) };

					SendEvent(eventname, data);
				}
			}
		}
	}

	/// <summary>
	/// Builds the enemy low-health payload, giving the progress ratio as a percentage (0.2 becomes
	/// 20).
	/// </summary>
	void SendEnemyLowHealth(int targetNum)
	{
		string eventname = Resolve(85271342);
		string[] data = new string[]{ Resolve(85270543)
									, Resolve(85271505), Resolve(85318680), PlayerNames.GetName(targetNum), Resolve(85318680)
									, Resolve(85270568), Resolve(85271297), (ScoreEvents.GetProgressRatio(targetNum) * 100f).ToString()
									, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
									, Resolve(85270743) };

		SendEvent(eventname, data);
	}

	/// <summary>
	/// Unregisters itself so the callback runs at most once.
	/// </summary>
	void OnAppClosed()
	{
		_sendEvents = false;
		AppEvents.RemoveCloseCallback(OnAppClosed);
	}

	/// <summary>
	/// Besides the event, clears the low-health mark for playerNum, allowing a new low-health
	/// report later.
	/// </summary>
	void OnPlayersInRange(int playerNum, int otherPlayerNum)
	{
		string eventname = Resolve(85271082);
		string[] data = new string[]{ Resolve(85270543)
									, Resolve(85271262), Resolve(85318680), PlayerNames.GetName(playerNum), Resolve(85318680)
									, Resolve(85270568), Resolve(85270762), Resolve(85318680), PlayerNames.GetName(otherPlayerNum), Resolve(85318680)
									, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
									, Resolve(85270743) };

		SendEvent(eventname, data);

		_lowHealthPlayers.Remove(playerNum);
	}

	void OnCubesDamaged(int playerNum, int slot, FasterList<CubeData> cubes)
	{
		// Shares the 5-second throttles with the score updates, so a cube-damage event and a score
		// update on the same side cannot both fire within 5 seconds.
		if (TeamState.IsSameSlotAsPlayer(TargetType.TeamBase, slot) && _playerPosTimer >= 5)
		{
			string eventname = Resolve(85271210);
			string[] data = new string[]{ Resolve(85270543)
										, Resolve(85270762), Resolve(85318680), PlayerNames.GetName(playerNum), Resolve(85318680)
										, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
										, Resolve(85270743) };

			SendEvent(eventname, data);
			_playerPosTimer = 0;
		}
		else if (!TeamState.IsSameSlotAsPlayer(TargetType.TeamBase, slot) && _aiPosTimer >= 5)
		{
			string eventname = Resolve(85269841);
			string[] data = new string[]{ Resolve(85270543)
										, Resolve(85270762), Resolve(85318680), PlayerNames.GetName(playerNum), Resolve(85318680)
										, Resolve(85270568), Resolve(85270561), GameClock.GetGameTime().ToString()
										, Resolve(85270743) };

			SendEvent(eventname, data);
			_aiPosTimer = 0;
		}
	}

	/// <summary>
	/// Resets the running total for the matching side and sets its quarter threshold.
	/// </summary>
	void OnTeamChanged(TargetInfo target, int score)
	{
		if (target.Type == TargetType.TeamBase)
		{
			if (TeamState.IsSameSlotAsPlayer(target.Type, target.PrimaryId))
			{
				_currPlayerScore = score;
				_halfScoreToLead = score / 4;
			}
			else
			{
				_currAIScore = score;
				_halfAIScoreToLead = score / 4;
			}
		}
	}

	void OnRailGunActivated()
	{
		string eventname = Resolve(85269967);
		string[] data = new string[]{ Resolve(85270543)
									, Resolve(85270561), GameClock.GetGameTime().ToString()
									, Resolve(85270743) };

		SendEvent(eventname, data);
	}

	void OnRailGunDeactivated()
	{
		string eventname = Resolve(85270003);
		string[] data = new string[]{ Resolve(85270543)
									, Resolve(85270561), GameClock.GetGameTime().ToString()
									, Resolve(85270743) };

		SendEvent(eventname, data);
	}

	static string Resolve(int id)
	{
		return StringResolver.ResolveString(id);
	}

	/// <summary>
	/// The pieces are joined with no separator, so any delimiters must come from the resolved
	/// strings. The name and the payload both pass through RoundTripUtf8 before the event goes to
	/// the native trigger with the app handle.
	/// </summary>
	void SendEvent(string eventname, string[] data)
	{
		if (_sendEvents)
		{
			_dataStringBuilder.Length = 0;
			for (int i = 0; i < data.Length; i++)
			{
				_dataStringBuilder.Append(data[i]);
			}

			OwGameEventsDllWrapper.OwGameEvent evt = new OwGameEventsDllWrapper.OwGameEvent();
			evt.SetName(GameObjectUtility.RoundTripUtf8(eventname));
			evt.SetData(GameObjectUtility.RoundTripUtf8(_dataStringBuilder.ToString()));
			OWGameEvents.OwGameEventsDllWrapper.owgame_events_trigger_event(AppEvents.NativeHandle, ref evt);
		}
	}
}
