/*
 * The match this client plays. It holds the game server's address and port (read from the game's
 * server settings unless the lobby names another), the game's guid, the local player's team and
 * platoon, the teams, the robots taking part with their owners, and the clock that battle events
 * are stamped with. The mothership fills it before the battle scene loads, putting the local robot
 * in it (GeneratePilotState); in a multiplayer battle the game's services then give the robots of
 * all the match's players (SetRobots).
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal static class GameTime
{
    const int NoPlatoon = -1;

    static readonly ServerEndpointConfig _endpoint = new ServerEndpointConfig();

    public static string ServerHost = _endpoint.GetHostAddress();
    public static int ServerPort = _endpoint.GamePort;

    public static string s_offlineXMLRequest = string.Empty;

    static string _gameGuid = Guid.NewGuid().ToString();
    static int _localTeam;
    static bool _isBoss;
    static HashSet<int> _teams = new HashSet<int> { 0 };
    static List<RobotSaveData> _robots = new List<RobotSaveData>();
    static Dictionary<string, int> _platoons = new Dictionary<string, int>();

    public static string ServerAddress
    {
        get { return ServerHost; }
    }

    public static string IPAddress
    {
        get { return ServerHost; }
    }

    public static int PortNumber
    {
        get { return ServerPort; }
    }

    public static NetworkPeerType connectionState
    {
        get { return Network.peerType; }
    }

    public static bool connected
    {
        get { return Network.peerType == NetworkPeerType.Client; }
    }

    /// <summary>
    /// The game's guid: with the server host and port it names the match.
    /// </summary>
    public static string GameGuid
    {
        get { return _gameGuid; }
    }

    /// <summary>
    /// Starts a new match: the players' robots (their owners' names are the players' names),
    /// the local player's team, whether the local player is the boss, and the platoon of each
    /// player in one.
    /// </summary>
    public static void SetMatch(string gameGuid, List<RobotSaveData> robots, int localTeam, HashSet<int> teams, bool isBoss, Dictionary<string, int> platoons)
    {
        _gameGuid = gameGuid;
        _robots = robots;
        _localTeam = localTeam;
        _teams = teams;
        _isBoss = isBoss;
        _platoons = platoons;
    }

    /// <summary>
    /// The robots of the match as the game's services give them; in a match a robot's rank is the
    /// team of its player.
    /// </summary>
    public static void SetRobots(List<RobotSaveData> robots)
    {
        _robots = robots;
        foreach (RobotSaveData robot in robots)
        {
            _teams.Add(robot.Rank);
        }
    }

    /// <summary>
    /// The local player's team.
    /// </summary>
    public static int GetLocalTeam()
    {
        return _localTeam;
    }

    public static HashSet<int> GetTeams()
    {
        return _teams;
    }

    public static int GetLocalSlot()
    {
        return _localTeam;
    }

    public static HashSet<int> GetSlots()
    {
        return _teams;
    }

    public static bool IsBoss()
    {
        return _isBoss;
    }

    /// <summary>
    /// The robots of the match, the local player's among them.
    /// </summary>
    public static List<RobotSaveData> GetRobots()
    {
        return _robots;
    }

    /// <summary>
    /// The platoon of the local player, of a player, and the value of no platoon.
    /// </summary>
    public static int GetLocalPlatoon()
    {
        return GetPlatoon(PlayerIOSession.GetInstance().GetUserId());
    }

    public static int GetPlatoon(string playerName)
    {
        int platoon;
        return playerName != null && _platoons.TryGetValue(playerName, out platoon) ? platoon : NoPlatoon;
    }

    public static int GetNoPlatoon()
    {
        return NoPlatoon;
    }

    /// <summary>
    /// A player's name as the battle shows it: the name of the robot's owner.
    /// </summary>
    public static string GetPlayerDisplayName(string playerName)
    {
        RobotSaveData robot = FindRobot(playerName);
        return robot != null ? robot.GetDisplayName() : playerName;
    }

    /// <summary>
    /// The class of a player's robot.
    /// </summary>
    public static RobotClass GetRobotClass(string playerName)
    {
        RobotSaveData robot = FindRobot(playerName);
        return robot != null ? robot.Archetype : RobotClass.unknown;
    }

    public static float GetTime()
    {
        return Time.time;
    }

    public static float Now()
    {
        return Time.time;
    }

    /// <summary>
    /// The match of the robot just saved: the local robot, on team 0, and both teams of a battle
    /// (the other one the opponents', the AI's in practice).
    /// </summary>
    public static void GeneratePilotState(RobotSaveData robot)
    {
        SetMatch(Guid.NewGuid().ToString(), new List<RobotSaveData> { robot }, 0, new HashSet<int> { 0, 1 }, false, new Dictionary<string, int>());
    }

    /// <summary>
    /// The local files that mark the build and workshop state as saved before an offline match.
    /// </summary>
    public static void CreateBuildStateFile()
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "BuildState"), s_offlineXMLRequest);
    }

    public static void CreateWorkshopStateFile()
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "WorkshopState"), s_offlineXMLRequest);
    }

    static RobotSaveData FindRobot(string playerName)
    {
        foreach (RobotSaveData robot in _robots)
        {
            if (robot.GetDisplayName() == playerName)
            {
                return robot;
            }
        }
        return null;
    }
}
