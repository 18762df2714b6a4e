/*
 * Holds a modifier's mode, weight and uint-to-uint parameter map. It converts them to and from a
 * fixed byte layout: one byte for the mode, a 4-byte float weight, a 4-byte entry count, then each
 * key and value as 4-byte uints. Deserialize reads the fields in the same order Serialize writes
 * them, so the two must change together. For example, one entry gives 1 + 4 + 4 + 8 = 17 bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class ModifierSettings : SerializableData
{
    private Dictionary<uint, uint> _parameterMap;
    private ModifierType _mode;
    private float _weight;

    public ModifierSettings(Dictionary<uint, uint> parameterMap, ModifierType mode, float weight)
    {
        this._mode = mode;
        this._parameterMap = parameterMap;
        this._weight = weight;
    }

    public ModifierSettings(byte[] data) : base(data)
    {
    }

    public Dictionary<uint, uint> GetParameterMap()
    {
        return this._parameterMap;
    }

    public ModifierType GetMode()
    {
        return this._mode;
    }

    public float GetWeight()
    {
        return this._weight;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // Convert.ToByte throws OverflowException for a mode value outside 0–255.
                writer.Write(Convert.ToByte((int)GetMode()));
                writer.Write(GetWeight());
                writer.Write(GetParameterMap().Count);
                foreach (KeyValuePair<uint, uint> pair in GetParameterMap())
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value);
                }
                return stream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        // A fresh map replaces any earlier one, so entries from a previous deserialize never mix
        // in.
        this._parameterMap = new Dictionary<uint, uint>();
        using (MemoryStream stream = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                this._mode = (ModifierType)Convert.ToInt32(reader.ReadByte());
                this._weight = reader.ReadSingle();
                int count = reader.ReadInt32();
                for (int index = 0; index < count; index++)
                {
                    uint key = reader.ReadUInt32();
                    uint value = reader.ReadUInt32();
                    // A key repeated in the data makes Add throw ArgumentException.
                    GetParameterMap().Add(key, value);
                }
            }
        }
    }
}
