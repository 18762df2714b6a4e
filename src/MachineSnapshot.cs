/*
 * The model of a team base as the game server sends it: the team that owns it, where it stands
 * and its cubes.
 */
using System.IO;
using UnityEngine;

internal sealed class MachineSnapshot : SerializableData
{
    public int teamId;
    public Vector3 position;
    public Quaternion rotation;
    public byte[] model;

    public MachineSnapshot(int teamId, Vector3 position, Quaternion rotation, byte[] model)
    {
        this.model = model;
        this.teamId = teamId;
        this.position = position;
        this.rotation = rotation;
    }

    public MachineSnapshot(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(teamId);
                writer.Write(position.x);
                writer.Write(position.y);
                writer.Write(position.z);
                writer.Write(rotation.x);
                writer.Write(rotation.y);
                writer.Write(rotation.z);
                writer.Write(rotation.w);
                writer.Write(model.Length);
                writer.Write(model);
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
                teamId = reader.ReadInt32();
                position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                rotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                model = reader.ReadBytes(reader.ReadInt32());
            }
        }
    }
}
