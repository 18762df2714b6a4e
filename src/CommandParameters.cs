/*
 * A machine spawned into the battle, as its owner registers it with the game server and as the
 * server passes it on to the other players: the machine's id, its team (filled in by the
 * server), where it stands, its owner's name, its health and its centre of mass.
 */
using System.IO;
using UnityEngine;

internal sealed class CommandParameters : SerializableData
{
    public int machineId;
    public int teamId;
    public Vector3 position;
    public Quaternion rotation;
    public string playerName;
    public int health;
    public Vector3 centerOfMass;

    public CommandParameters(int machineId, int teamId, Vector3 position, Quaternion rotation, string playerName, int health, Vector3 centerOfMass)
    {
        this.machineId = machineId;
        this.teamId = teamId;
        this.position = position;
        this.rotation = rotation;
        this.playerName = playerName;
        this.health = health;
        this.centerOfMass = centerOfMass;
    }

    public CommandParameters(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(machineId);
                writer.Write(teamId);
                ActionData.WriteVector(writer, position);
                writer.Write(rotation.x);
                writer.Write(rotation.y);
                writer.Write(rotation.z);
                writer.Write(rotation.w);
                writer.Write(playerName);
                writer.Write(health);
                ActionData.WriteVector(writer, centerOfMass);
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
                machineId = reader.ReadInt32();
                teamId = reader.ReadInt32();
                position = ActionData.ReadVector(reader);
                rotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                playerName = reader.ReadString();
                health = reader.ReadInt32();
                centerOfMass = ActionData.ReadVector(reader);
            }
        }
    }
}
