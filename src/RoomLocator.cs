/*
 * Finds a multiplayer room id by listing rooms of a given type through the PlayerIO client and
 * choosing one whose stored game mode matches and that fails a key/value check in its room data.
 * Among those, a room with no phase entry wins at once; otherwise the room with the lowest parsed
 * phase wins. RequestRoomId first downloads a chat-data answer through the injected service, and
 * every room listing waits in a coroutine until that download flag clears. ApplyStatus stores the
 * assignment that IsRoomUnavailable checks against. ListRoomsForSession lists rooms again and
 * calls Leave on the session when its room is absent or its stored time is later than the accept
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayerIOClient;
using Svelto.IoC;
using Svelto.ServiceLayer;
using Utility;

/// <summary>
/// Holds one Unity Bounds value in a class so that holders share the same instance by reference.
/// </summary>
internal sealed class BoundsHolder
{
    public UnityEngine.Bounds Volume;
}

internal sealed class RoomLocator : RoomLocatorBase
{
    /// <summary>
    /// Set only by ApplyStatus, from HasPlatoon and GetIdealLobby on the status message.
    /// </summary>
    bool _hasAssignedRoom;
    string _assignedRoomId;
    /// <summary>
    /// True while a download is pending; ReturnIEnumerator polls it to hold back room listings.
    /// </summary>
    bool _isDownloading;

    [Inject]
    internal IServiceRequestFactory ServiceRequestFactory { private get; set; }

    [Inject]
    internal FriendRequestService RoomConnector { private get; set; }

    [Inject]
    internal GameModeService ModeProvider { private get; set; }

    /// <summary>
    /// When the answer has a platoon, the reported id is the answer's lobby, not a listed room. The
    /// mode comes from a matched room, or from the current mode if none matches. Without a platoon,
    /// the id is the matched room's id, or null if none matches.
    /// </summary>
    public void RequestRoomId(Client playerIoClient, string roomType, Action<string, GameModeType> onResult)
    {
        DownloadGuardianMatchmakingInfo(delegate (ChatMessage answer)
        {
            if (answer.HasPlatoon())
            {
                TaskBeginWhile(delegate
                {
                    playerIoClient.Multiplayer.ListRooms(roomType, null, 0, 0, delegate (RoomInfo[] roomInfos)
                    {
                        RoomInfo assignedModeRoom = GetTeamDeathmatchRoom(roomInfos, ModeProvider.GetGameMode());
                        onResult(answer.GetIdealLobby(), assignedModeRoom != null ? GetGameMode(assignedModeRoom) : ModeProvider.GetGameMode());
                    });
                });

                return;
            }

            // Read before the wait, so matching uses the mode at answer time. The platoon branch
            // instead reads the mode inside the listing callback.
            var currentGameMode = ModeProvider.GetGameMode();
            TaskBeginWhile(delegate
            {
                playerIoClient.Multiplayer.ListRooms(roomType, null, 0, 0, delegate (RoomInfo[] roomInfos)
                {
                    RoomInfo teamDeathmatchRoom
                        = GetTeamDeathmatchRoom(roomInfos, currentGameMode);

                    GameModeType gameMode = teamDeathmatchRoom != null ? GetGameMode(teamDeathmatchRoom) : currentGameMode;
                    onResult(teamDeathmatchRoom != null ? teamDeathmatchRoom.Id : null, gameMode);
                }, delegate (PlayerIOError error)
                {
                });
            });
        });
    }

    /// <summary>
    /// Enum.Parse needs the value to name a GameModeType member and throws otherwise. Callers only
    /// reach this after IsDesiredRoom has confirmed the key exists.
    /// </summary>
    static GameModeType GetGameMode(RoomInfo roomInfo)
    {
        return (GameModeType)Enum.Parse(typeof(GameModeType), roomInfo.RoomData[StringResolver.ResolveString(85275918)]);
    }


    RoomInfo GetTeamDeathmatchRoom(RoomInfo[] roomInfos, GameModeType gameMode)
    {
        var matchmakingRooms = GetMatchmakingRoom(roomInfos, gameMode);

        return GetDesiredRoom(matchmakingRooms);
    }

    public void JoinRoomByMode(Client playerIoClient, GameModeType gameMode, string roomType, Action<string> onRoomJoined)
    {
        TaskBeginWhile(delegate()
        {
            playerIoClient.Multiplayer.ListRooms(roomType, null, 0, 0, delegate(RoomInfo[] roomInfos)
            {
                var room = GetTeamDeathmatchRoom(roomInfos, gameMode);
                onRoomJoined(room != null ? room.Id : null);
            }, delegate(PlayerIOError error)
            {
            });
        });
    }


    /// <summary>
    /// A room is kept only when both checks pass. The list keeps the server's order, which
    /// FilterByGuardianPhase depends on.
    /// </summary>
    List<RoomInfo> GetMatchmakingRoom(RoomInfo[] roomInfos, GameModeType gameMode)
    {
        var rooms = new List<RoomInfo>();

        for (int i = 0; i < roomInfos.Length; i++)
        {
            if (IsDesiredRoom(gameMode, roomInfos[i]))
            {
                if (IsCreativeModeRoom(roomInfos[i].RoomData))
                    rooms.Add(roomInfos[i]);
            }
        }

        return rooms;
    }


    /// <summary>
    /// Keeps any room that IsOfficialRoom rejects, including rooms whose data lacks that key
    /// entirely.
    /// </summary>
    bool IsCreativeModeRoom(Dictionary<string, string> roomDataa)
    {
        return !IsOfficialRoom(roomDataa);
    }


    bool IsDesiredRoom(GameModeType gameModee, RoomInfo roomInfo)
    {
        if (!roomInfo.RoomData.ContainsKey(StringResolver.ResolveString(85275918)))
            return false;

        GameModeType gameMode = GetGameMode(roomInfo);
        return IsGameMode(gameModee, gameMode);
    }



    bool IsGameMode(GameModeType gameModee, GameModeType gameMode)
    {
        return gameMode == gameModee;
    }


    /// <summary>
    /// Both the key and its exact value must match; a room with the key but another value is not
    /// official.
    /// </summary>
    bool IsOfficialRoom(Dictionary<string, string> roomDataa)
    {
        return roomDataa.ContainsKey(StringResolver.ResolveString(85275732)) && roomDataa[StringResolver.ResolveString(85275732)] == StringResolver.ResolveString(85307837);
    }


    RoomInfo GetDesiredRoom(List<RoomInfo> matchmakingRoomList)
    {
        return FilterByGuardianPhase(matchmakingRoomList);
    }


    /// <summary>
    /// The first room without a phase entry is returned at once, even after a lower phase was seen.
    /// Phases 3, 1, 2 select the phase-1 room, and on ties the earlier room wins because the
    /// comparison is strict. An empty list returns null, and a non-numeric phase makes Int32.Parse
    /// throw.
    /// </summary>
    RoomInfo FilterByGuardianPhase(List<RoomInfo> matchmakingRoomList)
    {
        int currentMinimalPhase = int.MaxValue;
        RoomInfo roomToJoin    = null;

        for (int i = 0; i < matchmakingRoomList.Count; i++)
        {
            if (!matchmakingRoomList[i].RoomData.ContainsKey(StringResolver.ResolveString(85275771)))
                return matchmakingRoomList[i];

            int roomPhase = Int32.Parse(matchmakingRoomList[i].RoomData[StringResolver.ResolveString(85275771)]);

            if (roomPhase < currentMinimalPhase)
            {
                currentMinimalPhase = roomPhase;
                roomToJoin          = matchmakingRoomList[i];
            }
        }

        return roomToJoin;
    }


    /// <summary>
    /// With no assignment, a null or empty id counts as unavailable; otherwise the room is
    /// unavailable when the given mode differs from the current one. With an assignment, any id
    /// other than the assigned one is logged and reported unavailable.
    /// </summary>
    public bool IsRoomUnavailable(string roomId, GameModeType gameModee)
    {
        if (!_hasAssignedRoom)
        {
            if (string.IsNullOrEmpty(roomId))
                return true;

            return !IsGameMode(ModeProvider.GetGameMode(), gameModee);
        }

        if (roomId != _assignedRoomId)
        {
            Utility.Console.LogError(StringResolver.ResolveString(85275965));
            return true;
        }

        return false;
    }


    /// <summary>
    /// The flag is a single boolean, so if two downloads overlap, the first to finish releases
    /// every waiting listing. Both the success and failure paths clear it, so waiters are never
    /// stuck after an error.
    /// </summary>
    void DownloadGuardianMatchmakingInfo(Action<ChatMessage>    onInfoReceived)
    {
        _isDownloading = true;

        this.RoomConnector.Create<ChatDataRequest>().SetAnswer(new ServiceAnswer<ChatMessage>(delegate(ChatMessage guardianBreachMatchmakingInfo)
        {
            _isDownloading = false;
            onInfoReceived(guardianBreachMatchmakingInfo);

        }, delegate(ServiceBehaviour s)
        {
            _isDownloading = false;
            ErrorWindow.ShowStandardErrorWindow(s);
        })).Execute();
    }


    public void ApplyStatus(ChatMessage    status)
    {
        _hasAssignedRoom = status.HasPlatoon();
        _assignedRoomId = status.GetIdealLobby();
    }


    bool ShouldJoinChallengeRoom()
    {
        return ModeProvider.GetGameMode() == GameModeType.Challenge;
    }


    bool ShouldJoinRankRoom()
    {
        return ModeProvider.GetGameMode() == GameModeType.Ranked;
    }

    internal void ListRoomsForSession(Client playerIoClient, ConnectionWrapper session, DateTime acceptTime, string currentRoomId, string roomType)
    {
        // If the client or session is null, nothing is scheduled and no check happens.
        if (playerIoClient != null && session != null)
        TaskBeginWhile(delegate
        {
            Multiplayer multiplayer = playerIoClient.Multiplayer;
            string type = roomType;
            int start = 0;
            int amount = 0;
            multiplayer.ListRooms(type, null, start, amount, delegate(RoomInfo[] roomInfos)
            {
                CheckIfShouldDisconnect(session, acceptTime, currentRoomId, roomInfos);
            }, delegate(PlayerIOError error)
            {
            });
        });
    }


    /// <summary>
    /// The session only leaves when the room is missing from the list or its parsed time is
    /// strictly later than acceptTime. A room found with an earlier or equal time causes no action.
    /// A matching room without the time key makes the dictionary lookup throw.
    /// </summary>
    void CheckIfShouldDisconnect(ConnectionWrapper    leaveConfirmationPopup, DateTime acceptTime, string currentRoomId, RoomInfo[]    roomInfos)
    {
        bool shouldDisconnect = false;
        bool foundRoom        = false;

        for (int i = 0; i < roomInfos.Length; i++)
        {
            RoomInfo roomInfo = roomInfos[i];

            if (currentRoomId == roomInfo.Id)
            {
                foundRoom               = true;
                var   roomCreationTime = ParseRoomTime(roomInfo.RoomData[StringResolver.ResolveString(85276117)]);

                if (roomCreationTime > acceptTime)
                {
                    shouldDisconnect = true;
                    break;
                }
            }
        }

        // The room is gone or was created after the accept time: report it and notify the session
        if (shouldDisconnect || !foundRoom)
        {
            ErrorReporter.ReportError(StringResolver.ResolveString(85276152) + currentRoomId, StringResolver.ResolveString(85276135) + foundRoom + StringResolver.ResolveString(85320669), string.Empty, null);
            Utility.Console.LogError(StringResolver.ResolveString(85276040) + foundRoom + StringResolver.ResolveString(85320669) + currentRoomId);
            leaveConfirmationPopup.Leave();
        }
    }

    /// <summary>
    /// Passing false disables user overrides, so local settings cannot change how the stored time
    /// string is read.
    /// </summary>
    public static DateTime ParseRoomTime(string data)
    {
        return DateTime.Parse(data, new System.Globalization.CultureInfo(StringResolver.ResolveString(85275736), false));
    }

    void TaskBeginWhile(Action    onCanPerformOperation)
    {
        TaskRunner.Instance.Run(ReturnIEnumerator(onCanPerformOperation), true);
    }

    /// <summary>
    /// Yields null on each step while a download is pending, then runs the action exactly once. If
    /// nothing is downloading, it runs on the first step.
    /// </summary>
    IEnumerator ReturnIEnumerator(Action    onCanPerformOperation)
    {
        while (_isDownloading)
            yield return null;

        onCanPerformOperation();
    }

    void ShowStandardErrorWindow(ServiceBehaviour    s)
    {
        ErrorWindow.ShowStandardErrorWindow(s);
    }


    /// <summary>
    /// Produces the same result as GetTeamDeathmatchRoom: mode and data filtering followed by phase
    /// selection.
    /// </summary>
    RoomInfo GetTeamDeathmatchRoomByStartTime(RoomInfo[] roomInfos, GameModeType gameModee)
    {
        var    currentMatchmakingRoom = GetMatchmakingRoom(roomInfos, gameModee);
        var   room                 = GetDesiredRoom(currentMatchmakingRoom);

        return room;
    }

    public sealed class RoomLocatorTag
    {
    }
}
