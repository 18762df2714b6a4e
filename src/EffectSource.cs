/*
 * A nano beam hit as the game server passes it on: the healer or shooter, the target machine,
 * the cell of the beam's weapon and the hit cell on the target, the hit offset, the cubes it
 * repaired or damaged (primary) and those of the secondary effect, whether to show the effect and
 * play its sound, and the time that keys the effect.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal class EffectSource : SerializableData
{
    public int knc;
    public int knd;
    public Byte3 kne;
    public Vector3 knf;
    public Byte3 kng;
    public List<FireRequest> knh = new List<FireRequest>();
    public List<FireRequest> kni = new List<FireRequest>();
    public bool knj;
    public bool knk;
    float time;

    public EffectSource(int shooterId, int targetMachineId, Byte3 weaponCell, Vector3 hitPoint, Byte3 targetCell, List<FireRequest> primary, List<FireRequest> secondary, bool playSound, bool showEffect, float time)
    {
        knc = shooterId;
        knd = targetMachineId;
        kne = weaponCell;
        knf = hitPoint;
        kng = targetCell;
        knh = primary;
        kni = secondary;
        knj = playSound;
        knk = showEffect;
        this.time = time;
    }

    public EffectSource(byte[] data) : base(data)
    {
    }

    public int shooterId
    {
        get { return knc; }
    }

    public int targetMachineId
    {
        get { return knd; }
    }

    public Byte3 hitCubeLocation
    {
        get { return kne; }
    }

    public Vector3 hitPoint
    {
        get { return knf; }
    }

    public Byte3 targetCubeLocation
    {
        get { return kng; }
    }

    public List<FireRequest> hitCubes
    {
        get { return knh; }
    }

    public bool playSound
    {
        get { return knj; }
    }

    public bool showEffect
    {
        get { return knk; }
    }

    public float knm()
    {
        return time;
    }

    public float GetDamage()
    {
        return time;
    }

    public void kno()
    {
        time += 0.0001f;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(knc);
                writer.Write(knd);
                ActionData.WriteCell(writer, kne);
                ActionData.WriteVector(writer, knf);
                ActionData.WriteCell(writer, kng);
                ActionData.WriteRequests(writer, knh);
                ActionData.WriteRequests(writer, kni);
                writer.Write(knj);
                writer.Write(knk);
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
                knc = reader.ReadInt32();
                knd = reader.ReadInt32();
                kne = ActionData.ReadCell(reader);
                knf = ActionData.ReadVector(reader);
                kng = ActionData.ReadCell(reader);
                knh = ActionData.ReadRequests(reader);
                kni = ActionData.ReadRequests(reader);
                knj = reader.ReadBoolean();
                knk = reader.ReadBoolean();
                time = reader.ReadSingle();
            }
        }
    }
}
