/*
 * The battle scenes: the multiplayer battle (by the game mode's name), practice against the AI and
 * the test mode, each with the HUD, the spawn points and its simulation context.
 */
using System.Reflection;
using UnityEngine;

public static partial class SceneTable
{
    /* AppFlags.SwitchToMatch loads a multiplayer battle by its MatchInfo's name, which BattleLauncher makes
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
        EngineHost.RegisterScene(GameModeType.Pit.ToString(), BuildPitBattle);
        EngineHost.RegisterScene(GameModeType.Normal.ToString(), BuildNormalBattle);
        EngineHost.RegisterScene(GameModeType.Ranked.ToString(), BuildNormalBattle);
        EngineHost.RegisterScene(PracticeScene, BuildPracticeBattle);
        EngineHost.RegisterScene(TestModeScene, BuildTestModeBattle);
        Starts["multiplayer"] = GameModeType.Normal.ToString();
        Starts["singleplayer"] = PracticeScene;
        Starts["testmode"] = TestModeScene;
    }

    /* The multiplayer battle: the lobby (a root of its own, awake before the context that looks it
       up; LobbyLoadingController injects its views and destroys it when the battle starts, then
       builds by name the countdown to the start, an inactive root of its own registered below), the
       game server's end (NetworkMachineSyncUnityClient, ServerTimeClientTicker,
       NetworkDisconnectionOnDestroyClient, found by type by NetworkBootstrapper), the HUD, the HUD
       chat (as in the mothership), the minimap, the spawn points of both teams, the victory
       and defeat animations that the end of a battle builds by name (Result) and the error dialogue that a
       refused or lost connection builds (under both names the code builds it by), registered
       through the LoadingScreenSelector,
       the map's own sounds (the start of the game's, played when the countdown ends), the effect
       that other players' alignment rectifiers play as the game server tells (off, a mesh giving
       its size), and SimulationContextMultiplayer added last on the root, so that it is handed every component
       under it. The Pit's context runs no minimap, so its battle has none, and
       its lobby list and countdown are the Pit's own, the countdown with the animations it plays as it falls. */
    static void BuildMultiplayerBattle()
    {
        BuildMultiplayerBattle(false);
    }

    static void BuildMultiplayerBattle(bool pit)
    {
        GameObject lobby = new GameObject("Lobby");
        if (pit)
        {
            lobby.AddComponent<Simulation.LobbyPlayerListViewSimulationPit>();
        }
        else
        {
            lobby.AddComponent<LobbyPlayerListView>();
        }
        lobby.AddComponent<LobbyProgressBar>().bar = Child(lobby, "ProgressBar").AddComponent<UISprite>();
        GameObject countdown = new GameObject(StringResolver.ResolveString(85246103));
        countdown.SetActive(false);
        LobbyGameStartView start = pit ? countdown.AddComponent<Simulation.LobbyGameStartViewPit>() : countdown.AddComponent<LobbyGameStartView>();
        start.time = Child(countdown, "StartTime").AddComponent<UILabel>();
        countdown.AddComponent<Animation>();

        GameObject root = new GameObject("SimulationContext");
        InputManager(root);

        GameObject network = Child(root, "Network");
        network.AddComponent<NetworkMachineSyncUnityClient>();
        network.AddComponent<ServerTimeClientTicker>();
        network.AddComponent<NetworkDisconnectionOnDestroyClient>();

        BuildBattleHud(root);
        HudChat(root);
        if (!pit)
        {
            Minimap(root);
        }
        SpawnPoints(root, 2);
        Serialized(Child(root, "Map").AddComponent<Simulation.MapBasedAudioEvents>(), "gameStart", "Play_game_start");
        AlignmentRectifierData rectifier = Child(root, "AlignmentRectifier").AddComponent<AlignmentRectifierData>();
        rectifier.particleEffectTemplate = Particles(rectifier.gameObject, "Effect");
        rectifier.particleEffectTemplate.AddComponent<Simulation.AlignmentRectifierEffectView>();
        Child(rectifier.particleEffectTemplate, "Mesh").AddComponent<MeshRenderer>();
        rectifier.particleEffectTemplate.SetActive(false);

        GameObject prefabs = Child(root, "Prefabs");
        GameObject results = Child(prefabs, "Results");
        results.SetActive(false);
        GameObject victory = Result(results, StringResolver.ResolveString(85245940));
        GameObject defeat = Result(results, StringResolver.ResolveString(85245895));
        prefabs.AddComponent<LoadingScreenSelector>().loadingScreens = new GameObject[]
        {
            victory, defeat, countdown, ErrorDialogue(prefabs, StringResolver.ResolveString(85312979)), ErrorDialogue(prefabs, "GenericDialogue")
        };

        root.AddComponent<SimulationContextMultiplayer>();
    }

    /* The normal and ranked battle: the multiplayer battle with the team stats panel (base bars,
       the hexagons and upgrade pips of the three fusion towers, resource and time labels) and the
       protonium core (hidden until the game server spawns it; the context hands it to the
       CoreShieldEngine) under its context, as for the Pit. */
    static void BuildNormalBattle()
    {
        BuildMultiplayerBattle(false);
        GameObject root = GameObject.Find("SimulationContext");
        GameObject panel = Child(root, "BattleStats");
        Simulation.NormalModeBattleStatsView stats = panel.AddComponent<Simulation.NormalModeBattleStatsView>();
        stats.TowerHexagons = new UISprite[3];
        stats.TeamUpgrades = new UISprite[3];
        stats.EnemyUpgrades = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            stats.TowerHexagons[i] = Child(panel, "TowerHexagon" + i).AddComponent<UISprite>();
            stats.TeamUpgrades[i] = Child(panel, "TeamUpgrade" + i).AddComponent<UISprite>();
            stats.EnemyUpgrades[i] = Child(panel, "EnemyUpgrade" + i).AddComponent<UISprite>();
        }
        Widgets(stats);
        GameObject core = Child(root, "ProtoniumCore");
        core.AddComponent<ProtoniumCoreController>().coreSphere = Child(core, "Sphere").transform;
        core.SetActive(false);
    }

    /* The Pit: the multiplayer battle with the Pit's leaderboard HUD under its context (the scene's
       objects wake once it is built, so the context is still handed it). */
    static void BuildPitBattle()
    {
        BuildMultiplayerBattle(true);
        GameObject hud = Child(GameObject.Find("SimulationContext"), "PitHud");
        Widgets(hud.AddComponent<Simulation.Pit.PitModeHudView>());
    }

    /* Practice against the AI: the HUD with the practice's kill count and best kill streak, the minimap, the spawn points of the player's team and of
       the AI opponents' team, the path the AI opponents drive along (two nodes leading to each
       other), the map's terrain (a paused opponent follows its height along the path), and
       SimulationContextSinglePlayerAI added last. */
    static void BuildPracticeBattle()
    {
        GameObject root = new GameObject("SimulationContext");
        InputManager(root);
        BuildBattleHud(root);
        GameObject kills = Child(root, "PracticeKills");
        kills.AddComponent<HUDPracticeKillsUpdater>().killsValueLabel = Child(kills, "Value").AddComponent<UILabel>();
        GameObject best = Child(root, "PracticeHighScore");
        best.AddComponent<HUDPracticeHighScoreUpdater>().highScoreValueLabel = Child(best, "Value").AddComponent<UILabel>();
        Minimap(root);
        SpawnPoints(root, 2);
        GameObject path = Child(root, "AIPath");
        Simulation.PathNode first = PathNode(path, "Node0", new Vector3(0f, 0f, 100f));
        Simulation.PathNode second = PathNode(path, "Node1", new Vector3(20f, 0f, 100f));
        first.NextNode = second;
        second.NextNode = first;
        path.AddComponent<Simulation.PathController>().StartingNode = first;
        Child(root, "Terrain").AddComponent<Terrain>();
        root.AddComponent<SimulationContextSinglePlayerAI>();
    }

    static Simulation.PathNode PathNode(GameObject path, string name, Vector3 position)
    {
        GameObject node = Child(path, name);
        node.transform.position = position;
        return node.AddComponent<Simulation.PathNode>();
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

    /* The minimap with its player arrow, its marker templates, its base markers and its ping
       indicators' names, its pixel offset putting the screen's bottom left corner (where the stand-in's
       mouse rests) in the small map's middle; the map's corners in the world, the ping type
       selector with a button a ping type, the map pings' world markers and the ping indicators (off), each gone after the minimap's five seconds. */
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
        view.pingIndicatorNames = new string[] { "PingIndicatorMoveHere", "PingIndicatorGoingHere", "PingIndicatorDanger" };
        view.pixelOffset = new Vector2(-1180f, -100f);

        MinimapLevelData level = Child(minimap, "LevelData").AddComponent<MinimapLevelData>();
        level.bottomRight = Child(minimap, "BottomRight").transform;
        level.bottomRight.position = new Vector3(500f, 0f, -500f);
        level.topLeft = Child(minimap, "TopLeft").transform;
        level.topLeft.position = new Vector3(-500f, 0f, 500f);

        minimap.AddComponent<Simulation.PingSelectorBehaviour>();
        GameObject pings = Child(minimap, "PingPrefabs");
        MapPingPrefabs prefabs = pings.AddComponent<MapPingPrefabs>();
        prefabs.pingPrefabs = new GameObject[] { PingPrefab(pings, "PingMoveHere"), PingPrefab(pings, "PingGoingHere"), PingPrefab(pings, "PingDanger") };
        GameObject[] indicators = new GameObject[view.pingIndicatorNames.Length];
        for (int i = 0; i < indicators.Length; i++)
        {
            GameObject button = Child(minimap, "PingType" + i);
            button.AddComponent<UIButton>();
            button.AddComponent<Simulation.ButtonScaling>();
            Serialized(button.AddComponent<Simulation.PingTypeButtonBehaviour>(), "type", (Simulation.PingType)i);
            indicators[i] = Child(pings, view.pingIndicatorNames[i]);
            indicators[i].AddComponent<PingIndicatorBehaviour>().life = 5f;
            indicators[i].SetActive(false);
        }
        pings.AddComponent<LoadingScreenSelector>().loadingScreens = prefabs.pingPrefabs;
        pings.AddComponent<LoadingScreenSelector>().loadingScreens = indicators;
    }

    /* The victory or the defeat that the end of a battle builds by name, under an inactive holder
       as an engine's prefab stands outside the scene: the copy shows, and its default clip plays
       for three seconds. */
    static GameObject Result(GameObject parent, string name)
    {
        GameObject result = Child(parent, name);
        Clips(result, name);
        Animation animation = result.GetComponent<Animation>();
        animation.clip = animation.GetClip(name);
        animation.clip.name = name;
        animation.clip.length = 3f;
        return result;
    }

    /* A field a view keeps private, set as the scene saves it. */
    static void Serialized(MonoBehaviour view, string field, object value)
    {
        view.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, value);
    }

    /* A map ping's world marker, registered with the factory by its name. */
    static GameObject PingPrefab(GameObject parent, string name)
    {
        GameObject ping = Child(parent, name);
        MapPingComponent marker = ping.AddComponent<MapPingComponent>();
        marker.label = Child(ping, "Label").AddComponent<UILabel>();
        return ping;
    }

    /* The destruction and teleport effects' prefabs (blank placeholders), handed to
       MachineDestructionEffects and MachineTeleportView; the overclock level-up effect (off, as it
       plays only once started), the spawn effect, the nano beam's hit effect and the rail guns'
       aim markers, with their sounds, handed on by their data objects. */
    static void Effects(GameObject root)
    {
        GameObject effects = Child(root, "Effects");
        DeadCubeEffectData data = effects.AddComponent<DeadCubeEffectData>();
        data.deadCubePrefabPlayer = Particles(effects, "DeadCube");
        data.debrisPrefabPlayer = Particles(effects, "Debris");
        data.protoniumDestroy = Particles(effects, "ProtoniumDestroy");
        data.protoniumDestroy_E = Particles(effects, "ProtoniumDestroy_E");
        data.protoniumDestroy_N = Particles(effects, "ProtoniumDestroy_N");
        effects.AddComponent<MachineTeleportData>().ExplosionPrefab = Particles(effects, "Explosion");

        Simulation.OverclockLevelUpEffectData overclock = effects.AddComponent<Simulation.OverclockLevelUpEffectData>();
        overclock.overclockEffectPrefab = Particles(effects, "OverclockLevelUp");
        overclock.audioEffectName = "Play_overclock_level_up";
        LevelUpEffect levelUp = overclock.overclockEffectPrefab.AddComponent<LevelUpEffect>();
        levelUp.levelUpParticle = overclock.overclockEffectPrefab.GetComponent<ParticleSystem>();
        levelUp.levelUpEffects = new ParticleSystem[] { levelUp.levelUpParticle };
        overclock.overclockEffectPrefab.SetActive(false);

        Simulation.SpawnEffectData spawn = effects.AddComponent<Simulation.SpawnEffectData>();
        spawn.spawnEffectPrefab = Particles(effects, "SpawnEffect");
        spawn.spawnEffectPrefab.AddComponent<Simulation.SpawnEffectController>();
        spawn.spawnAudioEffect = "Play_spawn";
        effects.AddComponent<Simulation.NanoBeamData>().RespawnEffectPrefab = Particles(effects, "NanoBeamHit");
        RailGunMarkerData markers = effects.AddComponent<RailGunMarkerData>();
        markers.visibleMarker = Particles(effects, "RailGunVisibleMarker");
        markers.lockedMarker = Particles(effects, "RailGunLockedMarker");
        markers.defaultMarker = Particles(effects, "RailGunMarker");
    }

    /* An effect's prefab: a blank particle system, which the effects play where they are placed. */
    static GameObject Particles(GameObject parent, string name)
    {
        GameObject effect = Child(parent, name);
        effect.AddComponent<ParticleSystem>();
        return effect;
    }

    /* The destruction effects, the main camera with the spectator's team camera on it (off until used), and the
       battle's HUD: respawn wait, the local robot's health bar and hit indicator, surrender vote, team base bars, the pause menu with its quit,
       teleport and surrender buttons and its quit confirmation (confirm, cancel), the spectator hint, the scoreboard, the overclock bar, the bonus line,
       the victory label of the end screen and the alignment rectifier's cooldown. */
    static void BuildBattleHud(GameObject root)
    {
        Effects(root);
        GameObject camera = Child(root, "Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Simulation.SimulationTeamCamera>().enabled = false;
        GameObject hud = Child(root, "HUD");

        GameObject wait = Child(hud, "WaitTime");
        Simulation.HUDWaitTimeView waitView = wait.AddComponent<Simulation.HUDWaitTimeView>();
        waitView.timeLabel = Child(wait, "Time").AddComponent<UILabel>();
        waitView.timeBar = Child(wait, "Bar").AddComponent<UISprite>();

        GameObject health = Child(hud, "Health");
        health.AddComponent<Simulation.LocalPlayerHealthBarView>().healthBar = Child(health, "Bar").AddComponent<UISprite>();
        GameObject hits = Child(hud, "DamageIndicator");
        GameObject indicator = Child(hits, "Indicator");
        Child(indicator, "Arrow").AddComponent<UISprite>();
        hits.AddComponent<DamageIndicator>().Indicator = indicator;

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
        SignalButton(pause, "Quit", pause.transform, ButtonType.QuitGame);
        SignalButton(pause, "Teleport", pause.transform, ButtonType.Teleport);
        SignalButton(pause, "Surrender", pause.transform, ButtonType.Surrender);
        SignalButton(pauseMenu.confirmQuitDialog, "Confirm", pause.transform, ButtonType.Confirm);
        SignalButton(pauseMenu.confirmQuitDialog, "Cancel", pause.transform, ButtonType.Cancel);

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

        GameObject overclock = Child(hud, "Overclock");
        overclock.AddComponent<Animation>();
        Simulation.OverclockLevelView overclockView = overclock.AddComponent<Simulation.OverclockLevelView>();
        overclockView.overclockerBarForeground = Child(overclock, "Foreground").AddComponent<UISprite>();
        overclockView.overclockerBarHighlight = Child(overclock, "Highlight").AddComponent<UISprite>();
        overclockView.overclockLevelLabel = Child(overclock, "Level").AddComponent<UILabel>();
        overclockView.awardedclockCyclesLabel = Child(overclock, "Awarded").AddComponent<UILabel>();
        overclockView.awardedclockCyclesLabel.gameObject.SetActive(false);
        overclockView.classicModeGui = Child(overclock, "Classic");
        overclockView.normalModeGui = Child(overclock, "Normal");

        GameObject bonus = Child(hud, "Bonus");
        bonus.AddComponent<Simulation.BonusHudView>().bonusLabel = Child(bonus, "Label").AddComponent<UILabel>();
        bonus.SetActive(false);

        GameObject victory = Child(hud, "Victory");
        Serialized(victory.AddComponent<VictoryLabelSetter>(), "victoryLabel", Child(victory, "Label").AddComponent<UILabel>());

        GameObject cooldown = Child(hud, "RectifierCooldown");
        cooldown.AddComponent<Animation>();
        Simulation.AlignmentRectifierCooldownView cooldownView = cooldown.AddComponent<Simulation.AlignmentRectifierCooldownView>();
        cooldownView.timerLabel = Child(cooldown, "Timer").AddComponent<UILabel>();
        cooldownView.coolDownAnimationClip = new AnimationClip();
    }

    /* Two spawn points a team (the test mode uses team 0 only). */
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
