/* Stand-in for the game server that battles connect to, run in this process: the client side of
   the engine's legacy networking (UnityEngine.NetworkTransport) reaches it. It accepts a
   connection at whatever address the client's settings name (the address and port are kept),
   answers each network event the client sends with the events the client's handlers read, and
   sends the end of a battle, a surrender's outcome, another player's snapshot or a lost
   connection when it is told to. The other players it puts in the match (Players) are already in
   the battle when the client registers its machine, and their machines are sent to it then. It
   holds no rules of the game: the few numbers its replies carry (lobby countdown, battle time,
   respawn wait, spawn point, number of players, where each team's base stands and the cube it is
   built of) are settings. */
using System;
using System.Collections.Generic;
using System.IO;
using NetworkEvents;
using UnityEngine;

namespace GameServers
{
    public static class GameServer
    {
        public static bool Accepting = true;
        public static float LobbySeconds = 3f;
        public static float BattleSeconds = 600f;
        public static int RespawnWaitSeconds = 5;
        public static int PlayerCount = 1;
        public static Vector3 SpawnPoint = Vector3.zero;
        public static Vector3[] TeamBases = { new Vector3(0f, 0f, -50f), new Vector3(0f, 0f, 250f) };
        public static uint TeamBaseCube = 2295832820u;

        /* The other players in the match, by name, with their teams: they take the player ids after
           the client's, and their machines stand 30 m apart ahead of the spawn point. Their robots
           reach the client from the PlayerIO stand-in (MatchServices), from their accounts. */
        public static readonly Dictionary<string, int> Players = new Dictionary<string, int>();

        public static string Host { get; private set; }
        public static int Port { get; private set; }
        public static bool ClientConnected { get; private set; }
        public static int PlayerId { get; private set; }

        /* The events the client sent, in order. */
        public static readonly List<NetworkEvent> Received = new List<NetworkEvent>();

        /* The snapshots of its own machine the client sent, as sent. */
        public static readonly List<byte[]> Snapshots = new List<byte[]>();

        static int nextPlayerId = 1;
        static readonly List<bool> surrenderVotes = new List<bool>();

        public static void Reset()
        {
            Accepting = true;
            LobbySeconds = 3f;
            BattleSeconds = 600f;
            RespawnWaitSeconds = 5;
            PlayerCount = 1;
            SpawnPoint = Vector3.zero;
            Players.Clear();
            TeamBases = new Vector3[] { new Vector3(0f, 0f, -50f), new Vector3(0f, 0f, 250f) };
            TeamBaseCube = 2295832820u;
            Host = null;
            Port = 0;
            ClientConnected = false;
            PlayerId = 0;
            nextPlayerId = 1;
            Received.Clear();
            Snapshots.Clear();
            surrenderVotes.Clear();
            BattleAwards.Reset();
            NetworkTransport.Reset();
        }

        internal static bool Accept(string host, int port)
        {
            Host = host;
            Port = port;
            if (!Accepting)
            {
                return false;
            }
            ClientConnected = true;
            PlayerId = nextPlayerId++;
            Send(NetworkEvent.OnConnectedToRoom, Int(PlayerId));
            return true;
        }

        internal static void ClientLeft()
        {
            ClientConnected = false;
        }

        internal static void Receive(NetworkViewID viewId, string name, object[] args)
        {
            if (name == "ReceiveDataFromClient")
            {
                Snapshots.Add(Convert.FromBase64String((string)args[0]));
            }
            if (name != "ReceiveRemoteEvent" && name != "ReceiveRemoteViewEvent")
            {
                return;
            }
            NetworkEvent networkEvent = (NetworkEvent)(int)args[0];
            byte[] data = Convert.FromBase64String((string)args[1]);
            Received.Add(networkEvent);
            BattleAwards.Received(networkEvent, data);
            switch (networkEvent)
            {
                case NetworkEvent.ValidateGameGuid:
                    Send(NetworkEvent.GameGuidValidated, Int(PlayerId));
                    Send(NetworkEvent.TimeToGameStart, Float(LobbySeconds));
                    Send(NetworkEvent.CurrentGameTime, Float(BattleSeconds));
                    break;
                case NetworkEvent.RequestSpawnPoint:
                case NetworkEvent.RequestPitSpawnPoint:
                    Send(NetworkEvent.FreeSpawnPoint, MachineTransform(SpawnPoint, Quaternion.identity, PlayerId));
                    break;
                case NetworkEvent.RequestTeamBaseModel:
                    for (int team = 0; team < TeamBases.Length; team++)
                    {
                        Send(NetworkEvent.TeamBase, new MachineSnapshot(team, TeamBases[team], Quaternion.identity, TeamBaseModel()).Serialize());
                    }
                    break;
                /* A destroyed machine, like a teleport, waits out the respawn wait at a freed point. */
                case NetworkEvent.MachineDestroyed:
                case NetworkEvent.RequestRespawnPoint:
                    Send(NetworkEvent.SetRespawnWaitingTime, ByteShort(PlayerId, RespawnWaitSeconds));
                    Send(NetworkEvent.FreeRespawnPoint, MachineTransform(SpawnPoint, Quaternion.identity, PlayerId));
                    break;
                case NetworkEvent.RegisterNewMachine:
                    int other = PlayerId;
                    foreach (KeyValuePair<string, int> player in Players)
                    {
                        other++;
                        // a machine already in the battle: no cube damaged, unturned, no kills yet
                        Send(NetworkEvent.RegisterExistingMachine, new MachineSaveData(other, player.Value, new Dictionary<uint, int>(), SpawnPoint + new Vector3(0f, 0f, 30f * (other - PlayerId)), Quaternion.identity, player.Key, 0).Serialize());
                    }
                    break;
                case NetworkEvent.SurrenderRequest:
                    surrenderVotes.Clear();
                    surrenderVotes.Add(true);
                    Send(NetworkEvent.SurrenderVoteStarted, Votes());
                    break;
                case NetworkEvent.SurrenderVoteCast:
                    surrenderVotes.Add(data.Length > 0 && data[0] == 1);
                    Send(NetworkEvent.CurrentSurrenderVotes, Votes());
                    break;
                case NetworkEvent.BonusFlushRequest:
                    Send(NetworkEvent.BonusesFlushDone, new byte[1]);
                    break;
                /* A shot's damage and a nano beam's damage and repairs are confirmed as sent. */
                case NetworkEvent.FireWeaponAtPlayer:
                    Send(NetworkEvent.DestroyCube, data);
                    break;
                case NetworkEvent.FireWeaponAtBase:
                    Send(NetworkEvent.DestroyBaseCube, data);
                    break;
                case NetworkEvent.FireWeaponAtTower:
                    Send(NetworkEvent.DestroyTowerCube, data);
                    break;
                case NetworkEvent.NanoBeamFire:
                    Send(NetworkEvent.NanoBeamHits, data);
                    break;
                case NetworkEvent.NanoBeamFireAtTeamBase:
                    Send(NetworkEvent.NanoBeamBaseHits, data);
                    break;
                case NetworkEvent.NanoBeamFireAtFusionTower:
                    Send(NetworkEvent.NanoBeamTowerHits, data);
                    break;
                case NetworkEvent.HealSelf:
                    Send(NetworkEvent.HealSelfResponse, data);
                    break;
            }
        }

        /* Sends an event to the client as the server would. */
        public static void Send(NetworkEvent networkEvent, byte[] data)
        {
            BattleAwards.Sent(networkEvent, data);
            NetworkTransport.CallOnClient(default(NetworkViewID), "ReceiveRemoteEvent",
                new object[] { (int)networkEvent, Convert.ToBase64String(data) });
        }

        /* Passes on another player's snapshot as its client sends it (its body's position and
           rotation, still, centred on its origin, aiming nowhere, taken at the given time). */
        public static void SendSnapshot(int playerId, Vector3 position, Quaternion rotation, float time)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                foreach (float value in new float[] { position.x, position.y, position.z, rotation.x, rotation.y, rotation.z, rotation.w })
                {
                    writer.Write(value);
                }
                writer.Write(new byte[48]);
                writer.Write(time);
                NetworkTransport.CallOnClient(default(NetworkViewID), "ReceiveRemoteSnapshot",
                    new object[] { playerId, Convert.ToBase64String(stream.ToArray()) });
            }
        }

        /* The battle is over: the client's team won or lost, and the game ends. */
        public static void EndBattle(bool won)
        {
            Send(won ? NetworkEvent.GameWon : NetworkEvent.GameLost, Int(0));
            Send(NetworkEvent.EndGame, Int(0));
        }

        /* The surrender vote failed: the vote may start again after the interval. */
        public static void DeclineSurrender(float elapsed)
        {
            Send(NetworkEvent.SurrenderDeclined, IntFloat(PlayerId, elapsed));
        }

        /* The connection to the client breaks. */
        public static void DropConnection()
        {
            ClientConnected = false;
            NetworkTransport.LoseConnection();
        }

        /* A team base's cubes: the base's cube (by default the catalog's team base core, the root
           it is built from) at the grid's origin. */
        static byte[] TeamBaseModel()
        {
            MachineModel model = new MachineModel();
            CubeInfo cube = new CubeInfo();
            cube.typeId = TeamBaseCube;
            model.GetCubes().Add(cube);
            return model.GetCompresesdRobotData();
        }

        static byte[] Int(int value)
        {
            return BitConverter.GetBytes(value);
        }

        static byte[] Float(float value)
        {
            return BitConverter.GetBytes(value);
        }

        static byte[] ByteShort(int byteValue, int shortValue)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)byteValue);
                writer.Write((short)shortValue);
                return stream.ToArray();
            }
        }

        static byte[] IntFloat(int intValue, float floatValue)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(intValue);
                writer.Write(floatValue);
                return stream.ToArray();
            }
        }

        static byte[] Votes()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(PlayerCount);
                writer.Write(surrenderVotes.Count);
                foreach (bool vote in surrenderVotes)
                {
                    writer.Write(vote);
                }
                return stream.ToArray();
            }
        }

        /* A machine's place: position and rotation packed as the client's network messages pack
           them (position in steps of 2048 / 32767 on each axis, the rotation's x, y and z with w
           kept positive), then the machine's id. */
        static byte[] MachineTransform(Vector3 position, Quaternion rotation, int machineId)
        {
            float sign = rotation.w < 0f ? -1f : 1f;
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(Pack(position.x, 2048f));
                writer.Write(Pack(position.y, 2048f));
                writer.Write(Pack(position.z, 2048f));
                writer.Write(Pack(rotation.x * sign, 1f));
                writer.Write(Pack(rotation.y * sign, 1f));
                writer.Write(Pack(rotation.z * sign, 1f));
                writer.Write((byte)machineId);
                return stream.ToArray();
            }
        }

        static short Pack(float value, float range)
        {
            return (short)Mathf.RoundToInt(Mathf.Clamp(value, -range, range) / range * short.MaxValue);
        }
    }
}
