/*
 * The lobby's list of the players in the match, the local player's team on one side and the
 * enemies on the other. Its object is the lobby's root. Once the players' machines are loaded
 * each player is put in a slot under the player's name, coloured by whether the player has joined
 * yet, and the list is open; players joining and leaving update their slot.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

public class LobbyPlayerListView : MonoBehaviour, ComponentBase2
{
    public Color mePresentColour = Color.white;
    public Color meAbsentColour = Color.grey;
    public Color teamPresentColour = Color.green;
    public Color teamAbsentColour = Color.grey;
    public Color enemyPresentColour = Color.red;
    public Color enemyAbsentColour = Color.grey;
    public GameObject premiumSummaryPanel;

    internal readonly TeamList myTeam = new TeamList();
    internal readonly TeamList enemyTeam = new TeamList();

    readonly HashSet<string> _joined = new HashSet<string>();
    bool _open;

    [Inject]
    internal MachineStore Machines { private get; set; }

    [Inject]
    internal LobbyPlayerListPresenter Presenter { private get; set; }

    void Awake()
    {
        LobbyLoadingController.LobbyRoot = gameObject;
    }

    public void OnDependenciesInjected()
    {
        Presenter.AddView(this);
        Machines.AddCompletedListener(OnMachinesLoaded);
    }

    void OnDestroy()
    {
        if (Presenter != null)
        {
            Presenter.RemoveView(this);
            Machines.RemoveCompletedListener(OnMachinesLoaded);
        }
    }

    public bool IsOpen()
    {
        return _open;
    }

    public void Close()
    {
        _open = false;
        gameObject.SetActive(false);
    }

    internal void PlayerJoined(string playerName, int playerId, bool isMyTeam)
    {
        _joined.Add(playerName);
        Refresh();
    }

    internal void PlayerLeft(string playerName, int playerId)
    {
        _joined.Remove(playerName);
        Refresh();
    }

    void OnMachinesLoaded()
    {
        Refresh();
        _open = true;
    }

    void Refresh()
    {
        List<RobotSaveData> players = GameTime.GetRobots();
        int ready = 0;
        foreach (RobotSaveData player in players)
        {
            if (_joined.Contains(player.GetDisplayName()))
            {
                ready++;
            }
        }
        myTeam.Clear();
        enemyTeam.Clear();
        foreach (RobotSaveData player in players)
        {
            UpdatePlayerSlot(player, ready, players.Count - ready);
        }
    }

    internal virtual void UpdatePlayerSlot(RobotSaveData player, int readyCount, int notReadyCount)
    {
        bool isMe = IsMe(player.GetDisplayName());
        bool present = _joined.Contains(player.GetDisplayName());
        TeamList team = isMe || IsMyTeam(player.Rank) ? myTeam : enemyTeam;
        Color colour = isMe ? (present ? mePresentColour : meAbsentColour)
            : team == myTeam ? (present ? teamPresentColour : teamAbsentColour)
            : (present ? enemyPresentColour : enemyAbsentColour);
        team.AddItem(player, player.GetDisplayName(), readyCount, notReadyCount);
        team.SetPlayerColour(player.GetDisplayName(), colour, player.GetLocked(), isMe);
    }

    protected virtual void UpdatePremiumSummaryPanel(bool isPremium)
    {
        if (premiumSummaryPanel != null)
        {
            premiumSummaryPanel.SetActive(isPremium);
        }
    }

    protected bool IsMe(string displayName)
    {
        return displayName == PlayerIOSession.GetInstance().GetUserId();
    }

    /// <summary>
    /// In a match a player's rank is the team the player plays on.
    /// </summary>
    protected bool IsMyTeam(int rank)
    {
        return rank == GameTime.GetLocalTeam();
    }

    /// <summary>
    /// The slots of one team: each player's robot, the name shown, how many players are ready,
    /// and the slot's colour.
    /// </summary>
    internal sealed class TeamList
    {
        internal sealed class Slot
        {
            public RobotSaveData player;
            public string shownName;
            public int readyCount;
            public int notReadyCount;
            public Color colour;
            public bool locked;
            public bool isMe;
        }

        public readonly List<Slot> slots = new List<Slot>();

        public void Clear()
        {
            slots.Clear();
        }

        public void AddItem(RobotSaveData player, string shownName, int readyCount, int notReadyCount)
        {
            Slot slot = new Slot();
            slot.player = player;
            slot.shownName = shownName;
            slot.readyCount = readyCount;
            slot.notReadyCount = notReadyCount;
            slots.Add(slot);
        }

        public void SetPlayerColour(string displayName, Color colour, bool locked, bool isMe)
        {
            foreach (Slot slot in slots)
            {
                if (slot.player.GetDisplayName() == displayName)
                {
                    slot.colour = colour;
                    slot.locked = locked;
                    slot.isMe = isMe;
                }
            }
        }
    }
}
