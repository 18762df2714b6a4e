/*
 * A machine that was already in the battle when this player joined, as the game server sends
 * it: the player's id and team, the health of its cubes by cell key, where it stands, its
 * owner's name and its health.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal sealed class MachineSaveData : SerializableData
{
    public int Kind;
    public int Level;
    public Dictionary<uint, int> Slots = new Dictionary<uint, int>();
    public Vector3 Position;
    public Quaternion Rotation;
    public string Label;
    public int OwnerId;

    public MachineSaveData(int playerId, int teamId, Dictionary<uint, int> cubeHealth, Vector3 position, Quaternion rotation, string playerName, int health)
    {
        Kind = playerId;
        Level = teamId;
        Slots = cubeHealth;
        Position = position;
        Rotation = rotation;
        Label = playerName;
        OwnerId = health;
    }

    public MachineSaveData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(Kind);
                writer.Write(Level);
                writer.Write(Slots.Count);
                foreach (KeyValuePair<uint, int> slot in Slots)
                {
                    writer.Write(slot.Key);
                    writer.Write(slot.Value);
                }
                ActionData.WriteVector(writer, Position);
                writer.Write(Rotation.x);
                writer.Write(Rotation.y);
                writer.Write(Rotation.z);
                writer.Write(Rotation.w);
                writer.Write(Label);
                writer.Write(OwnerId);
                return stream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                Kind = reader.ReadInt32();
                Level = reader.ReadInt32();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    Slots[reader.ReadUInt32()] = reader.ReadInt32();
                }
                Position = ActionData.ReadVector(reader);
                Rotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                Label = reader.ReadString();
                OwnerId = reader.ReadInt32();
            }
        }
    }
}
