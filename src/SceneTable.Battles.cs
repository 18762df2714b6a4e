/*
 * The battle scenes: the multiplayer battle (by the game mode's name), practice against the AI and
 * the test mode, each with the HUD, the spawn points and its simulation context.
 */
using UnityEngine;

public static partial class SceneTable
{
    /* AppFlags.syz loads a multiplayer battle by its MatchInfo's name, which BattleLauncher makes
       the game mode's name; CreateSimLauncher loads "PraticeMode"; the test mode's MatchInfo
       (TestModeLauncher) is named StringResolver.ResolveString(85277825). */
    public static readonly string[] MultiplayerScenes =
    {
        GameModeType.Normal.ToString(), GameModeType.Ranked.ToString(), GameModeType.Challenge.ToString(),
        GameModeType.ClassicMode.ToString(), GameModeType.Pit.ToString()
    };

    public static readonly string PracticeScene = GameModeType.PraticeMode.ToString();

    public static readonly string TestModeScene = StringResolver.ResolveString(85277825);

    static partial void RegisterBattles()
    {
        foreach (string scene in MultiplayerScenes)
        {
            EngineHost.RegisterScene(scene, BuildMultiplayerBattle);
        }
        EngineHost.RegisterScene(PracticeScene, BuildPracticeBattle);
        EngineHost.RegisterScene(TestModeScene, BuildTestModeBattle);
        Starts["multiplayer"] = GameModeType.Normal.ToString();
        Starts["singleplayer"] = PracticeScene;
        Starts["testmode"] = TestModeScene;
    }

    /* The multiplayer battle: the lobby (a root of its own, awake before the context that looks it
       up; LobbyLoadingController injects its views and destroys it when the battle starts), the
       game server's end (NetworkMachineSyncUnityClient, ServerTimeClientTicker,
       NetworkDisconnectionOnDestroyClient, found by type by NetworkBootstrapper), the HUD, the
       minimap, the spawn points of both teams, the victory animation that the end of a won battle
       builds by name (registered through the LoadingScreenSelector), and
       SimulationContextMultiplayer added last on the root, so that it is handed every component
       under it. */
    static void BuildMultiplayerBattle()
    {
        GameObject lobby = new GameObject("Lobby");
        lobby.AddComponent<LobbyPlayerListView>();
        lobby.AddComponent<LobbyProgressBar>().bar = Child(lobby, "ProgressBar").AddComponent<UISprite>();
        lobby.AddComponent<LobbyGameStartView>().time = Child(lobby, "StartTime").AddComponent<UILabel>();

        GameObject root = new GameObject("SimulationContext");
        InputManager(root);

        GameObject network = Child(root, "Network");
        network.AddComponent<NetworkMachineSyncUnityClient>();
        network.AddComponent<ServerTimeClientTicker>();
        network.AddComponent<NetworkDisconnectionOnDestroyClient>();

        BuildBattleHud(root);
        Minimap(root);
        SpawnPoints(root, 2);

        GameObject prefabs = Child(root, "Prefabs");
        GameObject victory = Child(prefabs, StringResolver.ResolveString(85245940));
        victory.AddComponent<Animation>();
        victory.SetActive(false);
        prefabs.AddComponent<LoadingScreenSelector>().loadingScreens = new GameObject[] { victory };

        root.AddComponent<SimulationContextMultiplayer>();
    }

    /* Practice against the AI: the HUD, the minimap, the spawn points of the player's team, and
       SimulationContextSinglePlayerAI added last. */
    static void BuildPracticeBattle()
    {
        GameObject root = new GameObject("SimulationContext");
        InputManager(root);
        BuildBattleHud(root);
        Minimap(root);
        SpawnPoints(root, 1);
        root.AddComponent<SimulationContextSinglePlayerAI>();
    }

    /* The test mode: the robot alone on the map; SimulationContextTestMode added last. */
    static void BuildTestModeBattle()
    {
        GameObject root = new GameObject("SimulationContext");
        InputManager(root);
        BuildBattleHud(root);
        SpawnPoints(root, 1);
        root.AddComponent<SimulationContextTestMode>();
    }

    /* The minimap with its player arrow, its marker templates and its base markers. */
    static void Minimap(GameObject root)
    {
        GameObject minimap = Child(root, "Minimap");
        MinimapView view = minimap.AddComponent<MinimapView>();
        view.mapTexture = Child(minimap, "Map").AddComponent<UITexture>();
        view.markerRoot = Child(minimap, "Markers").transform;
        view.playerArrow = Child(minimap, "PlayerArrow").transform;
        view.allyMarkerTemplate = Child(minimap, "AllyMarker");
        view.platoonMarkerTemplate = Child(minimap, "PlatoonMarker");
        view.enemyMarkerTemplate = Child(minimap, "EnemyMarker");
        view.allyMarkerTemplate.SetActive(false);
        view.platoonMarkerTemplate.SetActive(false);
        view.enemyMarkerTemplate.SetActive(false);
        view.allyBaseMarker = Child(minimap, "AllyBase").transform;
        view.enemyBaseMarker = Child(minimap, "EnemyBase").transform;
    }

    /* The destruction and teleport effects' prefabs (blank placeholders), handed to
       MachineDestructionEffects and MachineTeleportView. */
    static void Effects(GameObject root)
    {
        GameObject effects = Child(root, "Effects");
        DeadCubeEffectData data = effects.AddComponent<DeadCubeEffectData>();
        data.deadCubePrefabPlayer = Child(effects, "DeadCube");
        data.debrisPrefabPlayer = Child(effects, "Debris");
        data.protoniumDestroy = Child(effects, "ProtoniumDestroy");
        data.protoniumDestroy_E = Child(effects, "ProtoniumDestroy_E");
        data.protoniumDestroy_N = Child(effects, "ProtoniumDestroy_N");
        effects.AddComponent<MachineTeleportData>().ExplosionPrefab = Child(effects, "Explosion");
    }

    /* The destruction effects, the main camera, the spectator's team camera (off until used), and the
       battle's HUD: respawn wait, surrender vote, team base bars, the pause menu with its quit
       confirmation, the spectator hint and the scoreboard. */
    static void BuildBattleHud(GameObject root)
    {
        Effects(root);
        GameObject camera = Child(root, "Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject spectator = Child(root, "SpectatorCamera");
        spectator.AddComponent<Simulation.SimulationTeamCamera>();
        spectator.SetActive(false);
        GameObject hud = Child(root, "HUD");

        GameObject wait = Child(hud, "WaitTime");
        Simulation.HUDWaitTimeView waitView = wait.AddComponent<Simulation.HUDWaitTimeView>();
        waitView.timeLabel = Child(wait, "Time").AddComponent<UILabel>();
        waitView.timeBar = Child(wait, "Bar").AddComponent<UISprite>();

        GameObject vote = Child(hud, "SurrenderVote");
        SurrenderVoteView voteView = vote.AddComponent<SurrenderVoteView>();
        voteView.timerLabel = Child(vote, "Timer").AddComponent<UILabel>();
        voteView.votesLabel = Child(vote, "Votes").AddComponent<UILabel>();
        voteView.voteButtons = Child(vote, "VoteButtons");

        GameObject bases = Child(hud, "TeamBases");
        TeamBaseStatsView basesView = bases.AddComponent<TeamBaseStatsView>();
        basesView.ownTeamBar = Child(bases, "OwnTeam").AddComponent<UISprite>();
        basesView.otherTeamBar = Child(bases, "OtherTeam").AddComponent<UISprite>();

        GameObject pause = Child(hud, "PauseMenu");
        PauseMenuWidgetSimulation pauseMenu = pause.AddComponent<PauseMenuWidgetSimulation>();
        pauseMenu.confirmQuitDialog = Child(pause, "ConfirmQuit");

        GameObject hint = Child(hud, "SpectatorHint");
        Simulation.SpectatorHintView hintView = hint.AddComponent<Simulation.SpectatorHintView>();
        hintView.hintTexture = Child(hint, "Image").AddComponent<UITexture>();
        hintView.hintLabel = Child(hint, "Text").AddComponent<UILabel>();

        GameObject scores = Child(hud, "Scoreboard");
        BattleStatsPlayerLayout layout = scores.AddComponent<BattleStatsPlayerLayout>();
        layout.rowTemplate = Child(scores, "Row");
        Child(layout.rowTemplate, "Name").AddComponent<UILabel>();
        Child(layout.rowTemplate, "Background").AddComponent<UISprite>();
        layout.rowTemplate.SetActive(false);
        layout.okButton = Button(scores, "OK", layout.OnOKClicked).gameObject;
    }

    /* Two spawn points a team (the AI's practice and the test mode use team 0 only). */
    static void SpawnPoints(GameObject root, int teams)
    {
        for (int team = 0; team < teams; team++)
        {
            for (int i = 0; i < 2; i++)
            {
                GameObject point = Child(root, "SpawnPoint" + team + "_" + i);
                point.transform.position = new Vector3(20f * i, 0f, 200f * team);
                point.AddComponent<SpawningPoint>().team = team;
            }
        }
    }
}
