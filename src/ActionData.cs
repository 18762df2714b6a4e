/*
 * A shot that hit a target, as sent to the game server and passed on to the other players: the
 * shooter, the cell of the weapon that fired, where it was fired from and where it hit, the hit
 * offset on the target, the cubes it hit and the time it was fired. The time is also the key the
 * shot's effects are kept under; AdvanceTime moves it on when two shots share a time. TimedEffectSource
 * is the same shot built by the weapon that fired it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal class ActionData : SerializableData
{
    public int machineId;
    public Byte3 cubePosition;
    public Vector3 origin;
    public Vector3 target;
    public Vector3 hitPoint;
    public List<FireRequest> hitResults = new List<FireRequest>();
    protected float time;

    public ActionData()
    {
    }

    public ActionData(byte[] data) : base(data)
    {
    }

    public float GetTime()
    {
        return time;
    }

    public float GetActionType()
    {
        return time;
    }

    public void AdvanceTime()
    {
        time += 0.0001f;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(machineId);
                WriteCell(writer, cubePosition);
                WriteVector(writer, origin);
                WriteVector(writer, target);
                WriteVector(writer, hitPoint);
                WriteRequests(writer, hitResults);
                writer.Write(time);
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
                cubePosition = ReadCell(reader);
                origin = ReadVector(reader);
                target = ReadVector(reader);
                hitPoint = ReadVector(reader);
                hitResults = ReadRequests(reader);
                time = reader.ReadSingle();
            }
        }
    }

    internal static void WriteCell(BinaryWriter writer, Byte3 cell)
    {
        writer.Write(cell.x);
        writer.Write(cell.y);
        writer.Write(cell.z);
    }

    internal static Byte3 ReadCell(BinaryReader reader)
    {
        return new Byte3(reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
    }

    internal static void WriteVector(BinaryWriter writer, Vector3 value)
    {
        writer.Write(value.x);
        writer.Write(value.y);
        writer.Write(value.z);
    }

    internal static Vector3 ReadVector(BinaryReader reader)
    {
        return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    }

    internal static void WriteRequests(BinaryWriter writer, List<FireRequest> requests)
    {
        writer.Write((ushort)requests.Count);
        foreach (FireRequest request in requests)
        {
            writer.Write(request.SlotId);
            WriteCell(writer, request.Location);
            writer.Write(request.Amount);
            writer.Write(request.IsLocked);
        }
    }

    internal static List<FireRequest> ReadRequests(BinaryReader reader)
    {
        int count = reader.ReadUInt16();
        List<FireRequest> requests = new List<FireRequest>(count);
        for (int i = 0; i < count; i++)
        {
            FireRequest request = new FireRequest();
            request.SlotId = reader.ReadInt32();
            request.Location = ReadCell(reader);
            request.Amount = reader.ReadInt32();
            request.IsLocked = reader.ReadBoolean();
            requests.Add(request);
        }
        return requests;
    }
}

internal sealed class TimedEffectSource : ActionData
{
    public TimedEffectSource(Vector3 origin, Vector3 target, Vector3 hitPoint, int shooterId, Byte3 weaponCell, List<FireRequest> hits, float time)
    {
        Set(origin, target, hitPoint, shooterId, weaponCell, hits, time);
    }

    public TimedEffectSource(Vector3 origin, Vector3 target, Vector3 hitPoint, Byte3 weaponCell, int shooterId, List<FireRequest> hits, float time)
    {
        Set(origin, target, hitPoint, shooterId, weaponCell, hits, time);
    }

    public TimedEffectSource(byte[] data) : base(data)
    {
    }

    void Set(Vector3 origin, Vector3 target, Vector3 hitPoint, int shooterId, Byte3 weaponCell, List<FireRequest> hits, float time)
    {
        this.origin = origin;
        this.target = target;
        this.hitPoint = hitPoint;
        this.machineId = shooterId;
        this.cubePosition = weaponCell;
        this.hitResults = hits;
        this.time = time;
    }
}
