/*
 * Awareness and bonuses in a multiplayer battle, through its scene as AppFlags loads it
 * once the mothership has put the player's saved robot in the match: a ping the player places on
 * the full map shows on the minimap and goes to the game server; the clock cycles the game server
 * awards the local player show in the HUD's overclock bar. Then the rule the radar rests on: an
 * enemy the radar finds shows on the minimap, and a jammed one is hidden from radar unless spotted.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class AwarenessAndBonusTests : IDisposable
{
    /* As BattleTests leaves a battle: no PlayerIO reply on its way, no scene, coroutine or
       connection to the game server or the web-services server, and no world switch. */
    public void Dispose()
    {
        BattleTests.LeaveBattle();
        GameDataServices.OverclockerLevels.Clear();
        SessionState2.overclockerLevelDataCollection = null;
    }

    /* Runs frames until the player's machine is in play, and a few more. */
    static void Spawned(IContainer container, int playerId)
    {
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, playerId));
        EngineHost.RunFrames(5);
    }

    /* The player's input of a frame as the input mapper hands it to the battle's input
       listeners: the given controls held. */
    static void Press(IContainer container, params CharacterInputAxis[] controls)
    {
        InputCharacterData input = new InputCharacterData();
        foreach (CharacterInputAxis control in controls)
        {
            input[control] = 1f;
        }
        container.Build<CharacterInputComponent4>().HandleCharacterInput(input);
        EngineHost.Frame();
    }

    /* In a normal battle the player opens the full map and places a danger ping on it, where
       the mouse rests (the middle of the small map, off the middle of the zoomed one): the danger
       indicator is drawn on the minimap under the mouse, the game server is told of the ping, and
       the ping's marker stands in the world until it fades five seconds later. */
    [Fact]
    public void APingThePlayerPlacesOnTheMapShowsOnTheMinimapAndGoesToTheGameServer()
    {
        IContainer container = FullMap();
        MinimapView minimap = BattleTests.View<MinimapView>();
        int markers = minimap.markerRoot.childCount;
        int pings = UnityEngine.Object.FindObjectsOfType<MapPingComponent>().Length;
        Press(container, CharacterInputAxis.MAP_PING_DANGER);
        Press(container);
        EngineHost.RunFrames(2);

        Assert.Contains(NetworkEvent.MapPingEvent, GameServer.Received);
        Assert.Equal(markers + 1, minimap.markerRoot.childCount);
        Transform indicator = minimap.markerRoot.GetChild(markers);
        Assert.StartsWith(minimap.pingIndicatorNames[(int)Simulation.PingType.DANGER], indicator.name);
        Assert.True(minimap.GetZoom() > 1f);
        Vector3 drawn = indicator.localPosition * minimap.GetZoom();
        Assert.True(Vector3.Distance(new Vector3(-minimap.halfMapSize, minimap.halfMapSize, 0f), drawn) < 1f, drawn.ToString());
        Assert.Equal(pings + 1, UnityEngine.Object.FindObjectsOfType<MapPingComponent>().Length);
        float placed = Time.time;
        ProgressionTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<MapPingComponent>().Length == pings);
        Assert.True(Time.time - placed >= 4.9f);
    }

    /* A normal battle with the player's robot in play and the full map open. */
    static IContainer FullMap()
    {
        BattleTests.StartWithRobot();
        IContainer container = BattleTests.LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());
        ProgressionTests.RunUntil(() => GameServer.ClientConnected);
        Spawned(container, GameServer.PlayerId);
        Press(container, CharacterInputAxis.SHOW_MAP);
        Press(container);
        EngineHost.RunFrames(30);
        return container;
    }

    /* Three pings in a row, on the full map, are the most the player may place: a fourth, made
       while the three fade out, is dropped; once their fade time is over the player may ping
       again. */
    [Fact]
    public void AFourthPingInARowWaitsUntilTheFadeTimeIsOver()
    {
        IContainer container = FullMap();
        int[] sentAfter = { 1, 2, 3, 3, 4 };
        for (int ping = 0; ping < sentAfter.Length; ping++)
        {
            EngineHost.RunFrames(ping == 4 ? 60 : 2);
            Press(container, CharacterInputAxis.MAP_PING_DANGER);
            Press(container);
            Assert.Equal(sentAfter[ping], GameServer.Received.FindAll(sent => sent == NetworkEvent.MapPingEvent).Count);
        }
    }

    /* A normal battle with the player's robot and one enemy, a player named Foe on the other
       team, once the enemy is in play. */
    internal static IContainer BattleWithEnemy()
    {
        BattleTests.StartWithRobot();
        OtherPlayer("Foe", 1, CubeTypeID.StandardCubeID);
        int machine;
        IContainer container = BattleTests.JoinBattle(GameModeType.Normal, out machine);
        ProgressionTests.RunUntil(() => container.Build<ITargetRegistry>().IsAlive(TargetType.Player, GameServer.PlayerId + 1));
        return container;
    }

    /* Another player the game server puts in the match, on the given team, whose account's robot
       (a pilot seat and the given part) stands in the selected garage slot. */
    internal static void OtherPlayer(string name, int team, uint part)
    {
        MachineModel model = new MachineModel();
        model.GetCubes().Add(BattleTests.Cube(2295832801u, 1));
        model.GetCubes().Add(BattleTests.Cube(part, 2));
        PlayerIOServer.User(name).Table<uint, byte[]>(PlayerServices.Machines)[0u] = model.GetCompresesdRobotData();
        GameServer.Players[name] = team;
    }

    /* The player's robot carries a radar (a pilot seat and a radar), and the game server puts an
       enemy on the other team in the match, whose robot carries a jammer, and brings the enemy's
       machine in 30 m away, within the radar's range. */
    static IContainer BattleWithJammedEnemy(out int enemy)
    {
        BattleTests.StartWithRobot(WeaponCategory.NotAWeapon, 2295832805u);
        OtherPlayer("Enemy", 1, 2295832806u);
        int machine;
        IContainer container = BattleTests.JoinBattle(GameModeType.Normal, out machine);
        enemy = GameServer.PlayerId + 1;
        return container;
    }

    /* The jammer's rule: the player's radar finds the enemy in range, the minimap shows
       it and the game server is asked for the first detection's bonus; the enemy's jammer then
       hides it from the radar, and the minimap with it, for a while, until a teammate spots it
       (the game server passes the spotting on): a spotted enemy shows however jammed. */
    [Fact]
    public void AJammedEnemyIsHiddenFromRadarUntilItIsSpotted()
    {
        int enemy;
        IContainer container = BattleWithJammedEnemy(out enemy);
        JammerVisibilityController jammer = container.Build<JammerVisibilityController>();
        Transform markers = BattleTests.View<MinimapView>().markerRoot;
        Func<GameObject> marker = () => EnemyMarker(markers);

        ProgressionTests.RunUntil(() => marker() != null && marker().activeSelf);
        int enemyMachine = container.Build<TargetIndexTable>().GetExtra(TargetType.Player, enemy);
        Assert.False(jammer.IsTargetHidden(enemyMachine));
        Assert.Contains(NetworkEvent.RequestFirstRadarDetection, GameServer.Received);

        ProgressionTests.RunUntil(() => !marker().activeSelf);
        Assert.True(jammer.IsTargetHidden(enemyMachine));

        GameServer.Send(NetworkEvent.RemoteEnemySpotted, new EnemySpottedEvent(enemy).Serialize());
        EngineHost.RunFrames(12);
        Assert.True(jammer.IsTargetHidden(enemyMachine));
        Assert.True(marker().activeSelf);
    }

    /* The game server puts an enemy in the match (no radar on the player's robot to find it),
       then destroys the player's robot, and the minimap goes off with it: an enemy a teammate
       spots after that (the game server passes the spotting on) does not show on the minimap. */
    [Fact]
    public void AnEnemySpottedAfterThePlayersRobotIsDestroyedDoesNotShowOnTheMinimap()
    {
        IContainer container = BattleWithEnemy();
        int enemy = GameServer.PlayerId + 1;
        MinimapView minimap = BattleTests.View<MinimapView>();
        GameObject marker = EnemyMarker(minimap.markerRoot);
        Assert.False(marker.activeSelf);

        SpectateAndBonusTests.DestroyRobot(container, GameServer.PlayerId);
        Assert.False(minimap.gameObject.activeSelf);
        GameServer.Send(NetworkEvent.RemoteEnemySpotted, new EnemySpottedEvent(enemy).Serialize());
        EngineHost.RunFrames(12);

        Assert.False(marker.activeSelf);
    }

    /* The minimap's marker of the (one) enemy, or null before it is drawn. */
    static GameObject EnemyMarker(Transform markers)
    {
        foreach (Transform shown in markers)
        {
            if (shown.name.StartsWith("EnemyMarker"))
            {
                return shown.gameObject;
            }
        }
        return null;
    }

    /* An overclocker level as the game data serves it: its key, the clock cycles it needs and
       its 29 multipliers, all 1. */
    static object[] OverclockerLevel(uint key, uint cycles)
    {
        object[] level = new object[31];
        level[0] = key;
        level[1] = cycles;
        for (int i = 2; i < level.Length; i++)
        {
            level[i] = 1f;
        }
        return level;
    }

    /* The game data has two overclock levels (200 and 1000 clock cycles); the game server
       awards the local player 260 clock cycles (and another player 900): the normal battle's
       overclock bar is in its active mode, shows the player's award in hundreds and the player's
       new level 1, and the level-up effect plays. */
    [Fact]
    public void ClockCyclesTheGameServerAwardsShowInTheOverclockBarAndRaiseTheLevel()
    {
        BattleTests.StartWithRobot();
        SessionState2.overclockerLevelDataCollection = null;
        GameDataServices.OverclockerLevels.Add(OverclockerLevel(1u, 200u));
        GameDataServices.OverclockerLevels.Add(OverclockerLevel(2u, 1000u));
        IContainer container = BattleTests.LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());
        ProgressionTests.RunUntil(() => GameServer.ClientConnected);
        Spawned(container, GameServer.PlayerId);
        Simulation.OverclockLevelView bar = BattleTests.View<Simulation.OverclockLevelView>();
        Assert.True(bar.normalModeGui.activeSelf);

        GameServer.Send(NetworkEvent.AwardedClockCyclesPerPlayerList,
            new AwardedClockCyclesData(new List<int> { GameServer.PlayerId + 1, GameServer.PlayerId }, new List<float> { 900f, 260f }).Serialize());
        ProgressionTests.RunUntil(() => bar.overclockLevelLabel.text == "1");
        ProgressionTests.RunUntil(() => bar.awardedclockCyclesLabel.gameObject.activeSelf);

        Assert.Equal("3", bar.awardedclockCyclesLabel.text);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<LevelUpEffect>());
    }
}
