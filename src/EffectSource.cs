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
    public int _shooterId;
    public int _targetMachineId;
    public Byte3 _weaponCell;
    public Vector3 _hitPoint;
    public Byte3 _targetCell;
    public List<FireRequest> _primaryCubes = new List<FireRequest>();
    public List<FireRequest> _secondaryCubes = new List<FireRequest>();
    public bool _playSound;
    public bool _showEffect;
    float time;

    public EffectSource(int shooterId, int targetMachineId, Byte3 weaponCell, Vector3 hitPoint, Byte3 targetCell, List<FireRequest> primary, List<FireRequest> secondary, bool playSound, bool showEffect, float time)
    {
        _shooterId = shooterId;
        _targetMachineId = targetMachineId;
        _weaponCell = weaponCell;
        _hitPoint = hitPoint;
        _targetCell = targetCell;
        _primaryCubes = primary;
        _secondaryCubes = secondary;
        _playSound = playSound;
        _showEffect = showEffect;
        this.time = time;
    }

    public EffectSource(byte[] data) : base(data)
    {
    }

    public int shooterId
    {
        get { return _shooterId; }
    }

    public int targetMachineId
    {
        get { return _targetMachineId; }
    }

    public Byte3 hitCubeLocation
    {
        get { return _weaponCell; }
    }

    public Vector3 hitPoint
    {
        get { return _hitPoint; }
    }

    public Byte3 targetCubeLocation
    {
        get { return _targetCell; }
    }

    public List<FireRequest> hitCubes
    {
        get { return _primaryCubes; }
    }

    public bool playSound
    {
        get { return _playSound; }
    }

    public bool showEffect
    {
        get { return _showEffect; }
    }

    public float GetTime()
    {
        return time;
    }

    public float GetDamage()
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
                writer.Write(_shooterId);
                writer.Write(_targetMachineId);
                ActionData.WriteCell(writer, _weaponCell);
                ActionData.WriteVector(writer, _hitPoint);
                ActionData.WriteCell(writer, _targetCell);
                ActionData.WriteRequests(writer, _primaryCubes);
                ActionData.WriteRequests(writer, _secondaryCubes);
                writer.Write(_playSound);
                writer.Write(_showEffect);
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
                _shooterId = reader.ReadInt32();
                _targetMachineId = reader.ReadInt32();
                _weaponCell = ActionData.ReadCell(reader);
                _hitPoint = ActionData.ReadVector(reader);
                _targetCell = ActionData.ReadCell(reader);
                _primaryCubes = ActionData.ReadRequests(reader);
                _secondaryCubes = ActionData.ReadRequests(reader);
                _playSound = reader.ReadBoolean();
                _showEffect = reader.ReadBoolean();
                time = reader.ReadSingle();
            }
        }
    }
}
