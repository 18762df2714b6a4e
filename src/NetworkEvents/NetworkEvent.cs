/*
 * Numbered identifiers for every networked game event, covering connection lifecycle, spawning,
 * weapon fire and cube destruction, game end, base capture, bonus requests, cores and megabots,
 * surrender votes and game validation. Each member sets its value explicitly and the values run
 * without gaps from 0 to 128. Reordering the list therefore changes nothing, but changing a number
 * changes what every stored or sent copy of that number means.
 */
namespace NetworkEvents
{
    public enum NetworkEvent
    {
        /// <summary>
        /// The connection lifecycle for master, lobby, game server and room fills 0 to 18, ending
        /// with server start and stop and per-player connect and disconnect.
        /// </summary>
        OnFailedToConnectToMasterServer = 0,
        OnConnectingToLobbyServer = 1,
        OnConnectedToLobbyServer = 2,
        OnDisconnectingFromLobbyServer = 3,
        OnDisconnectedFromLobbyServer = 4,
        OnConnectingToServer = 5,
        OnConnectedToServer = 6,
        OnFailedToConnectToServer = 7,
        OnConnectionLost = 8,
        OnDisconnectingFromServer = 9,
        OnDisconnectedFromServer = 10,
        /// <summary>
        /// Room events break the lobby pattern: disconnecting is 12 and connected is 13, so a value
        /// cannot be inferred from its neighbours.
        /// </summary>
        OnConnectingToRoom = 11,
        OnDisconnectingFromRoom = 12,
        OnConnectedToRoom = 13,
        OnDisconnectedFromRoom = 14,
        OnServerStarted = 15,
        OnServerStopped = 16,
        OnPlayerConnectedToServer = 17,
        OnPlayerDisconnectedFromServer = 18,
        /// <summary>
        /// Spawn requests and releases sit at 19 to 21, but FreeRespawnPoint is 26, placed after
        /// the base and tower model events.
        /// </summary>
        RequestSpawnPoint = 19,
        RequestRespawnPoint = 20,
        FreeSpawnPoint = 21,
        RequestTeamBaseModel = 22,
        RequestFusionTowerModel = 23,
        TeamBase = 24,
        FusionTower = 25,
        FreeRespawnPoint = 26,
        RegisterNewMachine = 27,
        RegisterExistingMachine = 28,
        MachineDestroyed = 29,
        InstantiatePlayerInput = 30,
        OnPlayerInputChanged = 31,
        OnServerReceivedInputChange = 32,
        ClientUnregistered = 33,
        OnClientExitWorld = 34,
        /// <summary>
        /// Fire and destroy events come in player, base and tower triples: FireWeaponAtPlayer is
        /// 35, FireWeaponAtBase 36 and FireWeaponAtTower 37, and DestroyCube 40 runs to
        /// DestroyTowerCube 42.
        /// </summary>
        FireWeaponAtPlayer = 35,
        FireWeaponAtBase = 36,
        FireWeaponAtTower = 37,
        FireWeaponEffect = 38,
        RailGunState = 39,
        DestroyCube = 40,
        DestroyBaseCube = 41,
        DestroyTowerCube = 42,
        FireMiss = 43,
        CurrentGameTime = 44,
        /// <summary>
        /// Game end codes run 45 to 49, with base-destroyed wins and losses kept apart from plain
        /// ones.
        /// </summary>
        EndGame = 45,
        GameWon = 46,
        GameLost = 47,
        GameWonBaseDestroyed = 48,
        GameLostBaseDestroyed = 49,
        RequestFirstRadarDetection = 50,
        ConfirmFirstRadarDetection = 51,
        PlayerThreateningBase = 52,
        TimeToGameStart = 53,
        SetRespawnWaitingTime = 54,
        TeamBaseState = 55,
        TeamBaseCaptureStart = 56,
        TeamBaseCaptureReset = 57,
        TeamBaseCaptureStop = 58,
        TeamBaseSectionComplete = 59,
        TeamBaseFinalSectionComplete = 60,
        TeamBaseInitialise = 61,
        GetClientPings = 62,
        SetClientPing = 63,
        WarnPlayer = 64,
        EnemySpotted = 65,
        RemoteEnemySpotted = 66,
        AssistBonusRequest = 67,
        /// <summary>
        /// Nano beam codes 68 to 74 repeat that triple twice, firing and then hits for player, base
        /// and tower, and end with the fire state.
        /// </summary>
        NanoBeamFire = 68,
        NanoBeamFireAtTeamBase = 69,
        NanoBeamFireAtFusionTower = 70,
        NanoBeamHits = 71,
        NanoBeamBaseHits = 72,
        NanoBeamTowerHits = 73,
        NanoBeamFireState = 74,
        KillBonusRequest = 75,
        EACRegisterToken = 76,
        HeallingAssistBonusRequest = 77,
        ProtectTeamMateBonusRequest = 78,
        DefendTheBaseBonusRequest = 79,
        DestroyCubesBonusRequest = 80,
        DestroyHealCubesPointsAwarded = 81,
        ConfirmedKill = 82,
        BonusesFlushDone = 83,
        BonusFlushRequest = 84,
        AlignmentRectifierStarted = 85,
        AwardClockCyclesRequest = 86,
        AwardedClockCyclesConfirmed = 87,
        RequestFirstSpotting = 88,
        ConfirmFirstSpotting = 89,
        HealCubesBonusRequest = 90,
        SetShieldStates = 91,
        TeamBaseLowHealth = 92,
        FusionTowerRespawn = 93,
        AwardedClockCyclesPerPlayerList = 94,
        AwardTeamBaseProtoniumDestroyedRequest = 95,
        AwardFusionTowerProtoniumDestroyedRequest = 96,
        RespawnCooldownExpired = 97,
        InitialiseGameStats = 98,
        UpdateGameStats = 99,
        MapPingEvent = 100,
        EnterShieldWithCore = 101,
        PickupCore = 102,
        DropCore = 103,
        SpawnMegabot = 104,
        PreSpawnCoreNotification = 105,
        SpawnCore = 106,
        CoreExpired = 107,
        MegabotExpired = 108,
        CoreSpawnCountdown = 109,
        CoreExpireCountdown = 110,
        MegabotExpireCountdown = 111,
        /// <summary>
        /// The surrender flow uses 112 and 115 to 120; HealSelf and its response take 113 and 114
        /// in between.
        /// </summary>
        SurrenderRequest = 112,
        HealSelf = 113,
        HealSelfResponse = 114,
        SurrenderVoteStarted = 115,
        SurrenderVoteCast = 116,
        CurrentSurrenderVotes = 117,
        SurrenderAccepted = 118,
        SurrenderDeclined = 119,
        SetSurrenderTimes = 120,
        UpdateGameScore = 121,
        CurrentHealthUpdateClassicMode = 122,
        PitLeaderBoardUpdate = 123,
        RequestPitSpawnPoint = 124,
        PitModeState = 125,
        PostFullHeal = 126,
        /// <summary>
        /// ValidateGameGuid at 127 and GameGuidValidated at 128 are the highest values, so a new
        /// event takes 129.
        /// </summary>
        ValidateGameGuid = 127,
        GameGuidValidated = 128
    }
}
