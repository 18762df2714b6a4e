/*
 * Keeps per-machine scores and kill streaks for pit mode. It turns each kill report into HUD
 * updates, sound events, voice announcements and follow-up commands. OnPitStateChanged handles one
 * kill: it announces the kill and any streak, builds the score table on first use, runs the state
 * commands, stores the new scores, redraws the leaderboard and then records the leader.
 * SyncMachineScores overwrites scores in bulk and redraws without announcing anything. A view must
 * be set through SetHudView before either method is called, since both draw to it. The injected
 * properties supply ids, names, the local slot, the command factory and the announcer.
 */
using System;
using System.Collections.Generic;
using Fabric;
using Simulation.Pit;
using Svelto.IoC;

internal sealed class PitModeHudPresenter
{
  private PitModeHudView hudView;
  /// <summary>
  /// Null until the first kill or sync creates it. MachineScore is a struct, so entries are read,
  /// changed and then written back.
  /// </summary>
  private Dictionary<int, MachineScore> machineScores;
  private KeyedFlagRegistry machineIdSource;
  private ActionBridge playerNameProvider;
  private TargetIndexTable machineRegistry;
  private TargetAssignments localPlayerIdSource;
  private ICommandFactory factory;
  private AnnouncementPlayer announcer;
  /// <summary>
  /// int.MinValue means no kill has been handled yet, and AnnounceKill stays silent while it holds
  /// that value.
  /// </summary>
  private int lastLeaderId;

  public PitModeHudPresenter()
  {
    this.lastLeaderId = int.MinValue;
  }

  /// <summary>
  /// The container sets these properties; their getters are private, so only this class reads the
  /// values.
  /// </summary>
  [Inject]
  internal KeyedFlagRegistry MachineIdSource
  {
    private get
    {
      return this.machineIdSource;
    }
    set
    {
      this.machineIdSource = value;
    }
  }

  [Inject]
  internal ActionBridge PlayerNameProvider
  {
    private get
    {
      return this.playerNameProvider;
    }
    set
    {
      this.playerNameProvider = value;
    }
  }

  [Inject]
  internal TargetIndexTable MachineRegistry
  {
    private get
    {
      return this.machineRegistry;
    }
    set
    {
      this.machineRegistry = value;
    }
  }

  [Inject]
  internal TargetAssignments LocalPlayerIdSource
  {
    private get
    {
      return this.localPlayerIdSource;
    }
    set
    {
      this.localPlayerIdSource = value;
    }
  }

  [Inject]
  internal ICommandFactory Factory
  {
    private get
    {
      return this.factory;
    }
    set
    {
      this.factory = value;
    }
  }

  [Inject]
  internal AnnouncementPlayer Announcer
  {
    private get
    {
      return this.announcer;
    }
    set
    {
      this.announcer = value;
    }
  }

  public void SetHudView(PitModeHudView view)
  {
    this.hudView = view;
  }

  public void ClearHudView(PitModeHudView view)
  {
    this.hudView = (PitModeHudView) null;
  }

  /// <summary>
  /// Order matters here. AnnounceKill compares against lastLeaderId before it is updated at the
  /// end. ExecuteStateCommands also reads the victim's old streak before UpdateScores resets it.
  /// </summary>
  public void OnPitStateChanged(int killerId, uint killerScore, uint killerStreak, int victimId, int leaderId)
  {
    int localPlayerId = this.LocalPlayerIdSource.GetPlayerSlot();
    this.AnnounceKill(localPlayerId, killerId, victimId, leaderId);
    // The local player's own streak gets the full announcement; another player's streak is shown
    // only when it is exactly 5.
    if (localPlayerId == killerId)
      this.AnnounceKillStreak(killerStreak);
    else if (killerStreak == 5U)
      this.hudView.ShowOpponentKillStreak(killerStreak, false, this.PlayerNameProvider.GetPlayerName(killerId));
    if (this.machineScores == null)
      this.InitialiseScores();
    this.ExecuteStateCommands(killerId, victimId, leaderId, killerStreak);
    this.UpdateScores(localPlayerId, killerId, victimId, killerScore, killerStreak);
    this.UpdateLeaderboard(leaderId, localPlayerId);
    this.lastLeaderId = leaderId;
  }

  /// <summary>
  /// players[0] is always shown. Second and third place are shown only when their score is above
  /// zero, and third only after second. For players [7, 3, 9] with local player 3, index is 1, so
  /// the second row is highlighted and position 2 is shown.
  /// </summary>
  private void UpdateLeaderboard(int leaderId, int localPlayerId)
  {
    List<int> players = this.GetRankedPlayers(leaderId);
    int index = players.IndexOf(localPlayerId);
    this.hudView.ShowFirstPlace(this.machineScores[players[0]], index == 0);
    if (players.Count > 1 && this.machineScores[players[1]].score > 0U)
    {
      this.hudView.ShowSecondPlace(this.machineScores[players[1]], index == 1);
      if (players.Count > 2 && this.machineScores[players[2]].score > 0U)
        this.hudView.ShowThirdPlace(this.machineScores[players[2]], index == 2);
    }
    this.hudView.ShowLocalPlayerPosition(index == 0, index + 1, this.machineScores[localPlayerId]);
  }

  /// <summary>
  /// A negative leaderId skips the whole update. streaks must contain every key in scores, because
  /// the Dictionary indexer throws KeyNotFoundException for a missing key. lastLeaderId is not
  /// changed here.
  /// </summary>
  internal void SyncMachineScores(Dictionary<int, uint> scores, Dictionary<int, uint> streaks, int leaderId)
  {
    if (leaderId < 0)
      return;
    if (this.machineScores == null)
      this.InitialiseScores();
    int localPlayerId = this.LocalPlayerIdSource.GetPlayerSlot();
    this.EnsureMachineScore(leaderId);
    foreach (KeyValuePair<int, uint> keyValuePair in scores)
    {
      this.EnsureMachineScore(keyValuePair.Key);
      MachineScore entry = this.machineScores[keyValuePair.Key];
      entry.score = keyValuePair.Value;
      entry.killStreak = streaks[keyValuePair.Key];
      this.machineScores[keyValuePair.Key] = entry;
    }
    this.UpdateLeaderboard(leaderId, localPlayerId);
  }

  /// <summary>
  /// Because this runs before UpdateScores, a victim who held a streak of 2 or more triggers
  /// SelectItemCommand. On the first kill lastLeaderId is still int.MinValue, so
  /// LeaderChangedCommand runs for any other leader id. ApplyRequestCommand runs on every kill.
  /// </summary>
  private void ExecuteStateCommands(int killerId, int victimId, int leaderId, uint killerStreak)
  {
    this.EnsureMachineScore(killerId);
    this.EnsureMachineScore(victimId);
    this.EnsureMachineScore(leaderId);
    if (leaderId != this.lastLeaderId)
      this.Factory.Build<LeaderChangedCommand>().Inject((object) leaderId).Execute();
    if (this.machineScores[victimId].killStreak > 1U)
      this.Factory.Build<SelectItemCommand>().Inject((object) victimId).Execute();
    this.Factory.Build<ApplyRequestCommand>().Inject(new object[2]
    {
      (object) killerId,
      (object) killerStreak
    }).Execute();
  }

  /// <summary>
  /// Replaces any existing entry for this id with the player's name and a zero score and streak.
  /// </summary>
  private void AddMachineScore(int machineId)
  {
    MachineScore entry;
    entry.playerName = this.PlayerNameProvider.GetPlayerName(machineId);
    entry.score = entry.killStreak = 0U;
    this.machineScores[machineId] = entry;
  }

  /// <summary>
  /// Seeds entries for the ids returned by MachineIdSource and then clears the HUD leaderboard; ids
  /// not in that list are added later by EnsureMachineScore.
  /// </summary>
  private void InitialiseScores()
  {
    this.machineScores = new Dictionary<int, MachineScore>();
    foreach (int num in (IEnumerable<int>) this.MachineIdSource.GetSelectedIds())
      this.AddMachineScore(num);
    this.hudView.ClearLeaderboard();
  }

  private void EnsureMachineScore(int machineId)
  {
    if (this.machineScores.ContainsKey(machineId))
      return;
    this.AddMachineScore(machineId);
  }

  /// <summary>
  /// Insertion sort by descending score, starting from the leader. Each other id goes before the
  /// first entry with a strictly lower score, or at the end if there is none, so a tie lands behind
  /// the entries already placed. The leader is compared too, so a higher-scoring id can go ahead of
  /// it. Example: leader 4 with 5 points, then ids 1 (2), 2 (5) and 3 (8) give [4,1], then [4,2,1],
  /// then [3,4,2,1].
  /// </summary>
  private List<int> GetRankedPlayers(int leaderId)
  {
    List<int> intList = new List<int>();
    intList.Add(leaderId);
    foreach (int current in this.machineScores.Keys)
    {
      if (leaderId != current)
      {
        bool flag = false;
        int index;
        for (index = 0; index < intList.Count; ++index)
        {
          int num = intList[index];
          if (this.machineScores[num].score < this.machineScores[current].score)
          {
            flag = true;
            intList.Insert(index, current);
            break;
          }
        }
        if (!flag)
          intList.Add(current);
      }
    }
    return intList;
  }

  /// <summary>
  /// Checks three cases in priority order. First, the local player killed the previous leader.
  /// Second, the local player was killed by the current leader. Otherwise output happens only if
  /// the leader changed, with a different sound, message and announcement depending on whether the
  /// local player is the new leader.
  /// </summary>
  private void AnnounceKill(int localPlayerId, int killerId, int victimId, int leaderId)
  {
    if (this.lastLeaderId == int.MinValue)
      return;
    if (killerId == localPlayerId && victimId == this.lastLeaderId)
    {
      EventManager.Instance.PostEvent(StringResolver.ResolveString(85244258), EventAction.PlaySound);
      this.hudView.ShowMessage(StringResolver.ResolveString(85244168), 0U, false);
      this.Announcer.PlayAnnouncement(StringResolver.ResolveString(85244213));
    }
    else if (victimId == localPlayerId && killerId == leaderId)
    {
      EventManager.Instance.PostEvent(StringResolver.ResolveString(85244374), EventAction.PlaySound);
      this.Announcer.PlayAnnouncement(StringResolver.ResolveString(85244412));
    }
    else
    {
      if (this.lastLeaderId == leaderId)
        return;
      EventManager instance = EventManager.Instance;
      string eventName;
      if (localPlayerId == leaderId)
        eventName = StringResolver.ResolveString(85244313);
      else
        eventName = StringResolver.ResolveString(85244301);
      instance.PostEvent(eventName, EventAction.PlaySound);
      PitModeHudView pitModeHudView = this.hudView;
      string message;
      if (localPlayerId == leaderId)
        message = StringResolver.ResolveString(85244337);
      else
        message = this.PlayerNameProvider.GetPlayerName(killerId) + StringResolver.ResolveString(85243991);
      pitModeHudView.ShowMessage(message, 0U, localPlayerId == leaderId);
      AnnouncementPlayer announcementPlayer = this.Announcer;
      string announcement;
      if (localPlayerId == leaderId)
        announcement = StringResolver.ResolveString(85244018);
      else
        announcement = StringResolver.ResolveString(85244005);
      announcementPlayer.PlayAnnouncement(announcement);
    }
  }

  /// <summary>
  /// Only streaks 2 to 5 show the HUD counter, post a sound and play an announcement; 0, 1 and
  /// anything above 5 do nothing.
  /// </summary>
  private void AnnounceKillStreak(uint streak)
  {
    switch (streak)
    {
      case 0:
      case 1:
        break;
      case 2:
        this.hudView.ShowKillStreak(streak);
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85243916), EventAction.PlaySound);
        this.Announcer.PlayAnnouncement(StringResolver.ResolveString(85243954));
        break;
      case 3:
        this.hudView.ShowKillStreak(streak);
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85243943), EventAction.PlaySound);
        this.Announcer.PlayAnnouncement(StringResolver.ResolveString(85244104));
        break;
      case 4:
        this.hudView.ShowKillStreak(streak);
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85244144), EventAction.PlaySound);
        this.Announcer.PlayAnnouncement(StringResolver.ResolveString(85244058));
        break;
      case 5:
        this.hudView.ShowKillStreak(streak);
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85244035), EventAction.PlaySound);
        this.Announcer.PlayAnnouncement(StringResolver.ResolveString(85244087));
        break;
    }
  }

  /// <summary>
  /// The killer's entry takes the reported totals directly instead of adding them to the stored
  /// values. The streak-lost notice appears only for the local player, and only if their streak was
  /// above zero before the reset.
  /// </summary>
  private void UpdateScores(int localPlayerId, int killerId, int victimId, uint killerScore, uint killerStreak)
  {
    this.EnsureMachineScore(killerId);
    this.EnsureMachineScore(victimId);
    MachineScore killerEntry = this.machineScores[killerId];
    MachineScore victimEntry = this.machineScores[victimId];
    killerEntry.score = killerScore;
    killerEntry.killStreak = killerStreak;
    if (localPlayerId == victimId && victimEntry.killStreak > 0U)
      this.hudView.ShowKillStreakLost();
    victimEntry.killStreak = 0U;
    this.machineScores[killerId] = killerEntry;
    this.machineScores[victimId] = victimEntry;
  }
}
