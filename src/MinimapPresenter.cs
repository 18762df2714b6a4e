/// <summary>
/// Drives the minimap view from game events. Status, record and item events add or remove the local
/// player and other players. Registering the local player starts UpdateLoop, which moves the local
/// sprite on every step and refreshes other players' visibility and sprites on every tenth step.
/// Each other player's visibility combines team, tracking, contact from the longest-range own
/// radar, signal count and spotting pings, all held in a PlayerRadarEntry in players. The view,
/// camera and world bounds must be set before the loop runs.
/// </summary>
internal sealed class MinimapPresenter : ComponentBase2
{
    /// <summary>
    /// Synchronized locks on the instance. onTick starts as a no-op, so Tick works even when no
    /// listener is registered.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddTickListener(System.Action<float> listener)
    {
        onTick += listener;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveTickListener(System.Action<float> listener)
    {
        onTick -= listener;
    }

    /// <summary>
    /// Injected through setters with private getters. All of them must be set before
    /// OnDependenciesInjected subscribes.
    /// </summary>
    [Svelto.IoC.Inject]
    public ActionBridge NameLookup { private get { return nameLookup; } set { nameLookup = value; } }
    [Svelto.IoC.Inject]
    public TargetAssignments TeamMembership { private get { return teamMembership; } set { teamMembership = value; } }
    [Svelto.IoC.Inject]
    public TargetIndexTable PlayerIds { private get { return playerIds; } set { playerIds = value; } }
    [Svelto.IoC.Inject]
    public BodyLookup Rigidbodies { private get { return rigidbodies; } set { rigidbodies = value; } }
    [Svelto.IoC.Inject]
    public EnemyRadarNotifier RadarEvents { private get { return radarEvents; } set { radarEvents = value; } }
    [Svelto.IoC.Inject]
    public EventBus PlayerEvents { private get { return playerEvents; } set { playerEvents = value; } }
    [Svelto.IoC.Inject]
    public ButtonService MainPlayerEvents { private get { return mainPlayerEvents; } set { mainPlayerEvents = value; } }
    [Svelto.IoC.Inject]
    public LifeEventSource MapEvents { private get { return mapEvents; } set { mapEvents = value; } }

    /// <summary>
    /// Subscribes ten handlers across four sources. UnsubscribeEvents removes the same ten, and it
    /// is called when the local player is unregistered.
    /// </summary>
    public void OnDependenciesInjected()
    {
        PlayerEvents.AddStatusListener(OnPlayerStatus);
        PlayerEvents.AddRecordListener(OnPlayerRecord);
        PlayerEvents.AddItemListener(OnPlayerItem);
        MainPlayerEvents.AddPlayerDestroyedListener(OnPlayerDestroyed);
        RadarEvents.AddFoundListener(OnRadarAdded);
        RadarEvents.AddStateListener(OnRadarRemoved);
        RadarEvents.AddContactGainedListener(OnRadarContactGained);
        RadarEvents.AddContactLostListener(OnRadarContactLost);
        MapEvents.AddOnEnemySpotted(OnEnemySpotted);
        MapEvents.AddOnSpottedRemoved(OnSpottedRemoved);
    }

    /// <summary>
    /// For other players, the machine id is used as the game id key in players.
    /// </summary>
    void OnPlayerStatus(CubeViewInfo npe)
    {
        if (TeamMembership.IsPlayerSlot(npe.PlayerId))
        {
            RegisterMainPlayer(npe.PlayerId);
        }
        else
        {
            AddPlayer(npe.PlayerId, npe.Machine.id);
        }
    }

    /// <summary>
    /// A record event for the local player stops the minimap and unsubscribes from every source.
    /// For anyone else, it removes that player's entry.
    /// </summary>
    void OnPlayerRecord(PairChangedEvent pke)
    {
        var playerId = pke.PlayerId;
        if (TeamMembership.IsPlayerSlot(playerId))
        {
            UnregisterMainPlayer();
        }
        else
        {
            RemovePlayer(playerId);
        }
    }

    /// <summary>
    /// For the local player, this starts an update task and shows the view. For others, it only
    /// re-adds the id to trackedPlayers and creates no entry, so UpdateLoop's direct players lookup
    /// depends on an entry from an earlier AddPlayer.
    /// </summary>
    void OnPlayerItem(CubeViewInfo idreg)
    {
        if (TeamMembership.IsPlayerSlot(idreg.PlayerId))
        {
            minimapView.RegisterMainPlayer();
            updateTask = TaskRunner.Instance.CreateTask().Start(UpdateLoop(), true);
            SetViewActive(true);
        }
        else
        {
            trackedPlayers.Add(idreg.PlayerId);
        }
    }

    /// <summary>
    /// Other players are disabled and dropped from trackedPlayers, but they keep their players
    /// entry and their view registration. A later item event can therefore track them again.
    /// </summary>
    void OnPlayerDestroyed(int playerId)
    {
        if (TeamMembership.IsPlayerSlot(playerId))
        {
            minimapView.UnregisterMainPlayer();
            if (updateTask != null)
            {
                updateTask.Stop();
            }

            SetViewActive(false);
        }
        else
        {
            // Guarded with ContainsKey, so a destroyed player that was never added is ignored.
            int gameId = PlayerIds.GetExtra(TargetType.Player, playerId);
            if (players.ContainsKey(gameId))
            {
                var data = players[gameId];
                SetPlayerEnabled(data, false);
                trackedPlayers.Remove(playerId);
            }
        }
    }

    /// <summary>
    /// Looks up the local player's rigidbody through the converted game id. Unlike OnPlayerItem, it
    /// leaves the view inactive and calls OnInitialGuiDisabled.
    /// </summary>
    void RegisterMainPlayer(int playerId)
    {
        mainPlayer = new PlayerRadarEntry();
        mainPlayer.playerId = playerId;
        int gameId = PlayerIds.GetExtra(TargetType.Player, playerId);
        mainPlayer.rigidbody = Rigidbodies.GetRigidbody(TargetType.Player, gameId);

        minimapView.RegisterMainPlayer();
        updateTask = TaskRunner.Instance.CreateTask().Start(UpdateLoop(), true);
        minimapView.OnInitialGuiDisabled();
    }

    /// <summary>
    /// Called when the cached body is no longer active in the hierarchy. It looks the body up again
    /// from the same player id.
    /// </summary>
    void RefreshMainPlayerBody()
    {
        int gameId = PlayerIds.GetExtra(TargetType.Player, mainPlayer.playerId);
        mainPlayer.rigidbody = Rigidbodies.GetRigidbody(TargetType.Player, gameId);
    }

    /// <summary>
    /// The null check covers a call made before any update task was started.
    /// </summary>
    void UnregisterMainPlayer()
    {
        minimapView.UnregisterMainPlayer();
        if (updateTask != null)
        {
            updateTask.Stop();
        }

        SetViewActive(false);

        UnsubscribeEvents();
    }

    void SetViewActive(bool activate)
    {
        minimapView.gameObject.SetActive(activate);
    }
    /// <summary>
    /// Only radars owned by the local player's slot are kept. bestRadar switches only on a strictly
    /// longer range: for ranges 100, 150, 150, it is the first 150-range radar.
    /// </summary>
    void OnRadarAdded(int gameId, CubeEnemyRadar radar)
    {
        int playerId = PlayerIds.Get(TargetType.Player, gameId);
        if (TeamMembership.IsPlayerSlot(playerId))
        {
            radars.Add(radar);
            if (bestRadar == null || radar.GetRange() > bestRadar.GetRange())
            {
                bestRadar = radar;
            }
        }
    }

    /// <summary>
    /// Only removing the current best radar triggers a rescan; removing any other radar leaves
    /// bestRadar as it is.
    /// </summary>
    void OnRadarRemoved(int gameId, bool state, CubeEnemyRadar radar)
    {
        int playerId = PlayerIds.Get(TargetType.Player, gameId);
        if (TeamMembership.IsPlayerSlot(playerId))
        {
            radars.Remove(radar);
            if (bestRadar == radar)
            {
                bestRadar = null;
                FindLongestRangeRadar();
            }
        }
    }

    /// <summary>
    /// Starts at 0 and compares with a strict greater-than. bestRadar stays null for an empty list
    /// or when every range is 0 or less, and for [80, 120, 120] it becomes the first 120-range
    /// radar.
    /// </summary>
    void FindLongestRangeRadar()
    {
        float range = 0f;
        for (int i = 0; i < radars.Count; i++)
        {
            float currentRange = radars[i].GetRange();
            if (currentRange > range)
            {
                range = currentRange;
                bestRadar = radars[i];
            }
        }
    }

    public void ApplyMapTexture()
    {
        minimapView.SetTexture(mapTexture);
    }

    /// <summary>
    /// Forwards the delta to tick listeners in subscription order.
    /// </summary>
    public void Tick(float deltaTime)
    {
        onTick(deltaTime);
    }

    /// <summary>
    /// Disables the player first, so the view gets Enable(false) if the player was shown. It then
    /// unregisters the player from the view and drops the entry. The players indexer throws
    /// KeyNotFoundException if there is no entry.
    /// </summary>
    void RemovePlayer(int playerId)
    {
        int gameId = PlayerIds.GetExtra(TargetType.Player, playerId);
        PlayerRadarEntry data = players[gameId];
        SetPlayerEnabled(data, false);
        trackedPlayers.Remove(playerId);
        minimapView.UnregisterPlayer(playerId);
        players.Remove(gameId);
    }

    /// <summary>
    /// Assigning by indexer replaces any earlier entry with the same key. The platoon flag is true
    /// only when the local platoon is not the no-platoon value and matches the other player's
    /// platoon, so two players who both lack a platoon are not grouped.
    /// </summary>
    void AddPlayer(int playerId, int gameId)
    {
        trackedPlayers.Add(playerId);
        PlayerRadarEntry data = new PlayerRadarEntry();
        data.playerId = playerId;
        data.rigidbody = Rigidbodies.GetRigidbody(TargetType.Player, gameId);
        players[gameId] = data;
        string playerName = string.Empty;
        NameLookup.TryGetName(playerId, out playerName);
        int localGroup = GameTime.GetLocalPlatoon();
        int playerGroup = GameTime.GetPlatoon(playerName);
        minimapView.RegisterPlayer(playerId, TeamMembership.IsSameSlotAsPlayer(TargetType.Player, playerId), localGroup != GameTime.GetNoPlatoon() && localGroup == playerGroup);
    }

    /// <summary>
    /// stepCounter cycles 0 to 9, and others are updated only when it is 0, because the
    /// for-condition stops the loop otherwise. That means steps 1, 11, 21 and so on. The loop runs
    /// until its task is stopped.
    /// </summary>
    System.Collections.IEnumerator UpdateLoop()
    {
        int stepCounter = 0;
        while (true)
        {
            stepCounter = stepCounter % 10;
            UpdateMainPlayerSprite();
            for (int index = 0; stepCounter == 0 && index < trackedPlayers.Count; index++)
            {
                int currentId = trackedPlayers[index];
                UpdateVisibility(currentId);
                UpdateEnemySprite(currentId);
            }

            ++stepCounter;
            yield return null;
        }
    }

    /// <summary>
    /// Same-slot players are always shown. A tracked player who is not pinged is hidden. Anyone
    /// else is shown if they have radar contact, a positive signal count or a ping: signalCount 2
    /// shows the player unless isTracked is set without a ping.
    /// </summary>
    void UpdateVisibility(int playerId)
    {
        int gameId = PlayerIds.GetExtra(TargetType.Player, playerId);
        PlayerRadarEntry data = players[gameId];
        if (TeamMembership.IsSameSlotAsPlayer(TargetType.Player, playerId))
        {
            SetPlayerEnabled(data, true);
        }
        else if (data.isTracked && !data.isPinged)
        {
            SetPlayerEnabled(data, false);
        }
        else
        {
            SetPlayerEnabled(data, (data.hasRadarContact || data.signalCount > 0 || data.isPinged));
        }
    }

    /// <summary>
    /// Skipped while there is no body. Each rotation keeps only the yaw, negated into the z axis
    /// for the flat map, so a yaw of 90 becomes a z rotation of -90. hudRotation comes from the
    /// camera and rotation from the body.
    /// </summary>
    void UpdateMainPlayerSprite()
    {
        if (mainPlayer.rigidbody != null)
        {
            if (!mainPlayer.rigidbody.gameObject.activeInHierarchy)
            {
                RefreshMainPlayerBody();
            }

            UnityEngine.Rigidbody body = mainPlayer.rigidbody;
            UnityEngine.Vector2 position = ToMapPosition(body.worldCenterOfMass);
            UnityEngine.Vector3 eularAngles = hudCamera.transform.rotation.eulerAngles;
            eularAngles.z = -eularAngles.y;
            eularAngles.x = 0;
            eularAngles.y = 0;
            UnityEngine.Quaternion hudRotation = UnityEngine.Quaternion.Euler(eularAngles);

            eularAngles = body.rotation.eulerAngles;
            eularAngles.z = -eularAngles.y;
            eularAngles.x = 0;
            eularAngles.y = 0;
            UnityEngine.Quaternion rotation = UnityEngine.Quaternion.Euler(eularAngles);

            minimapView.UpdatePlayerSprite(position, rotation, hudRotation);
        }
    }

    /// <summary>
    /// Disabled entries are skipped. Other players' sprites always get the identity rotation.
    /// </summary>
    void UpdateEnemySprite(int playerId)
    {
        int gameId = PlayerIds.GetExtra(TargetType.Player, playerId);
        PlayerRadarEntry data = players[gameId];
        if (!data.isEnabled)
        {
            return;
        }

        UnityEngine.Rigidbody body = data.rigidbody;
        if (body != null)
        {
            UnityEngine.Vector2 position = ToMapPosition(body.worldCenterOfMass);
            minimapView.UpdateSprite(playerId, position, UnityEngine.Quaternion.identity);
        }
    }

    /// <summary>
    /// Maps world x and z linearly onto 0..1 across the bounds, with map y taken from world z. For
    /// min x -100 and max x 100, x 50 gives 0.75. Points outside the bounds fall below 0 or above
    /// 1, and equal min and max divide by zero.
    /// </summary>
    UnityEngine.Vector2 ToMapPosition(UnityEngine.Vector3 position)
    {
        UnityEngine.Vector2 relativePosition = UnityEngine.Vector2.zero;
        relativePosition.x = (position.x - worldMin.x) / (worldMax.x - worldMin.x);
        relativePosition.y = (position.z - worldMin.z) / (worldMax.z - worldMin.z);

        return relativePosition;
    }
    /// <summary>
    /// Acts only on a change, so repeated calls neither resend Enable nor re-ping. A pinged player
    /// is pinged again each time they become visible.
    /// </summary>
    void SetPlayerEnabled(PlayerRadarEntry data, bool enable)
    {
        if (data.isEnabled != enable)
        {
            data.isEnabled = enable;
            minimapView.Enable(data.playerId, data.isEnabled);
            if (enable && data.isPinged)
            {
                minimapView.PingSpottedPlayer(data.playerId);
            }
        }
    }

    /// <summary>
    /// Returns false for players with no entry.
    /// </summary>
    public bool IsPlayerEnabled(int playerId)
    {
        int gameId = PlayerIds.GetExtra(TargetType.Player, playerId);
        return players.ContainsKey(gameId) && players[gameId].isEnabled;
    }

    static System.Action<float> onPingSpottingTimerUpdate;

    /// <summary>
    /// Must mirror OnDependenciesInjected exactly, since removal matches the same method-group
    /// delegates.
    /// </summary>
    public void UnsubscribeEvents()
    {
        PlayerEvents.RemoveStatusListener(OnPlayerStatus);
        MainPlayerEvents.RemovePlayerDestroyedListener(OnPlayerDestroyed);
        PlayerEvents.RemoveRecordListener(OnPlayerRecord);
        PlayerEvents.RemoveItemListener(OnPlayerItem);
        RadarEvents.RemoveFoundListener(OnRadarAdded);
        RadarEvents.RemoveStateListener(OnRadarRemoved);
        RadarEvents.RemoveContactGainedListener(OnRadarContactGained);
        RadarEvents.RemoveContactLostListener(OnRadarContactLost);
        MapEvents.RemoveOnEnemySpotted(OnEnemySpotted);
        MapEvents.RemoveOnSpottedRemoved(OnSpottedRemoved);
    }

    /// <summary>
    /// Contact from any radar other than bestRadar is ignored, so hasRadarContact reflects only the
    /// longest-range radar.
    /// </summary>
    void OnRadarContactGained(int gameId, CubeEnemyRadar radar)
    {
        int playerId = PlayerIds.GetExtra(TargetType.Player, gameId);
        if (!TeamMembership.IsPlayerSlot(gameId) && players.ContainsKey(playerId))
        {
            PlayerRadarEntry data = players[playerId];
            if (radar == bestRadar)
            {
                data.hasRadarContact = true;
            }
        }
    }

    /// <summary>
    /// Contact is cleared only by a lost event from the current bestRadar. A flag set while a
    /// different radar was best stays set until then.
    /// </summary>
    void OnRadarContactLost(int gameId, CubeEnemyRadar radarHash)
    {
        int playerId = PlayerIds.GetExtra(TargetType.Player, gameId);
        if (!TeamMembership.IsPlayerSlot(gameId) && players.ContainsKey(playerId))
        {
            PlayerRadarEntry data = players[playerId];
            if (radarHash == bestRadar)
            {
                data.hasRadarContact = false;
            }
        }
    }

    /// <summary>
    /// Always marks the player as pinged. The immediate view ping is skipped for same-slot players,
    /// who are always shown anyway.
    /// </summary>
    void OnEnemySpotted(int playerId)
    {
        int gameId = PlayerIds.GetExtra(TargetType.Player, playerId);
        if (!TeamMembership.IsPlayerSlot(playerId) && players.ContainsKey(gameId))
        {
            PlayerRadarEntry data = players[gameId];
            data.isPinged = true;
            if (!TeamMembership.IsSameSlotAsPlayer(TargetType.Player, playerId))
            {
                minimapView.PingSpottedPlayer(playerId);
            }
        }
    }

    /// <summary>
    /// Only clears the flag. Visibility is re-evaluated on the next tenth step of UpdateLoop.
    /// </summary>
    void OnSpottedRemoved(int playerId)
    {
        int gameId = PlayerIds.GetExtra(TargetType.Player, playerId);
        if (!TeamMembership.IsPlayerSlot(playerId) && players.ContainsKey(gameId))
        {
            PlayerRadarEntry data = players[gameId];
            data.isPinged = false;
        }
    }

    public void SetMinimapView(MinimapView minimap)
    {
        minimapView = minimap;
    }

    public void SetSimulationCamera(Simulation.SimulationCamera camera)
    {
        hudCamera = camera;
    }

    public void UpdateBasePosition(UnityEngine.Vector3 position, bool allied)
    {
        minimapView.SetBasePosition(ToMapPosition(position), allied);
    }

    public void UpdateTowerPosition(UnityEngine.Vector3 position, int index)
    {
        minimapView.SetTowerPosition(ToMapPosition(position), index);
    }

    public void UpdateTowerTeam(bool team, int index)
    {
        minimapView.SetTowerTeam(team, index);
    }

    /// <summary>
    /// Must be set before any ToMapPosition call, which includes the base and tower updates.
    /// </summary>
    public void SetWorldBounds(UnityEngine.Vector3 min, UnityEngine.Vector3 max)
    {
        worldMin = min;
        worldMax = max;
    }

    public void SetMapTexture(UnityEngine.Texture texture)
    {
        mapTexture = texture;
    }

    UnityEngine.Vector3 worldMin;
    UnityEngine.Vector3 worldMax;
    UnityEngine.Texture mapTexture;

    PlayerRadarEntry mainPlayer;

    Simulation.SimulationCamera hudCamera;

    bool isVisible = false;
    CubeEnemyRadar bestRadar = null;
    System.Collections.Generic.List<CubeEnemyRadar> radars = new System.Collections.Generic.List<CubeEnemyRadar>();

    /// <summary>
    /// trackedPlayers holds the ids that UpdateLoop iterates. players holds one entry per game id.
    /// </summary>
    System.Collections.Generic.List<int> trackedPlayers = new System.Collections.Generic.List<int>();
    System.Collections.Generic.Dictionary<int, PlayerRadarEntry> players = new System.Collections.Generic.Dictionary<int, PlayerRadarEntry>();
    Svelto.Tasks.TaskRoutine updateTask;
    MinimapView minimapView;

    ActionBridge nameLookup;
    TargetAssignments teamMembership;
    TargetIndexTable playerIds;
    BodyLookup rigidbodies;
    EnemyRadarNotifier radarEvents;
    EventBus playerEvents;
    ButtonService mainPlayerEvents;
    LifeEventSource mapEvents;

    System.Action<float> onTick = delegate (float deltaTime) { };

    /// <summary>
    /// Adds the delta to signalCount, so a negative value lowers it. Visibility counts the player
    /// while the total is above 0. Unknown ids are ignored.
    /// </summary>
    public void AddPlayerSignal(int gameId, int var)
    {
        int playerid = PlayerIds.GetExtra(TargetType.Player, gameId);
        if (players.ContainsKey(playerid))
        {
            var data = players[playerid];
            data.signalCount += var;
        }
    }

    /// <summary>
    /// Looks up players directly with the given id, without the GetExtra conversion that
    /// AddPlayerSignal applies.
    /// </summary>
    public void SetPlayerTracked(int playerid, bool state)
    {
        if (players.ContainsKey(playerid))
        {

            var data = players[playerid];
            data.isTracked = state;
        }
    }

    /// <summary>
    /// A reference type, so changes made through a local variable update the entry stored in
    /// players.
    /// </summary>
    private sealed class PlayerRadarEntry
    {
        public PlayerRadarEntry() { }

        public int playerId;
        public bool isEnabled;
        public bool hasRadarContact;
        public int signalCount;
        public bool isTracked;
        public bool isPinged;
        public UnityEngine.Rigidbody rigidbody;
    }
}
