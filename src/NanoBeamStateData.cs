/*
 * The state of a player's nano beam as it goes to the other players and as the game server passes
 * it on: the shooter, its weapon's cell, where the beam points, what the beam's ray met (see
 * BeamHitState: anything, the shooter's own machine, a team mate it heals, a target, started,
 * stopped, the kind of target) and the time.
 */
using System.IO;
using UnityEngine;

internal sealed class NanoBeamStateData : SerializableData
{
    public int shooterId;
    public Byte3 weaponCell;
    public Vector3 target;
    public bool hitSomething;
    public bool hitSelf;
    public bool hitTeamMate;
    public bool hitTarget;
    public bool started;
    public bool stopped;
    public TargetType targetType;
    public float time;

    public NanoBeamStateData(int shooterId, Byte3 weaponCell, Vector3 target, bool hitSomething, bool hitSelf, bool hitTeamMate, bool hitTarget, bool started, bool stopped, TargetType targetType, float time)
    {
        this.shooterId = shooterId;
        this.weaponCell = weaponCell;
        this.target = target;
        this.hitSomething = hitSomething;
        this.hitSelf = hitSelf;
        this.hitTeamMate = hitTeamMate;
        this.hitTarget = hitTarget;
        this.started = started;
        this.stopped = stopped;
        this.targetType = targetType;
        this.time = time;
    }

    public NanoBeamStateData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(shooterId);
                ActionData.WriteCell(writer, weaponCell);
                ActionData.WriteVector(writer, target);
                writer.Write(hitSomething);
                writer.Write(hitSelf);
                writer.Write(hitTeamMate);
                writer.Write(hitTarget);
                writer.Write(started);
                writer.Write(stopped);
                writer.Write((int)targetType);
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
                shooterId = reader.ReadInt32();
                weaponCell = ActionData.ReadCell(reader);
                target = ActionData.ReadVector(reader);
                hitSomething = reader.ReadBoolean();
                hitSelf = reader.ReadBoolean();
                hitTeamMate = reader.ReadBoolean();
                hitTarget = reader.ReadBoolean();
                started = reader.ReadBoolean();
                stopped = reader.ReadBoolean();
                targetType = (TargetType)reader.ReadInt32();
                time = reader.ReadSingle();
            }
        }
    }
}
