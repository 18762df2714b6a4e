/*
 * Writes a map from int group keys to uint-to-uint dictionaries as a binary blob and reads it
 * back. The layout is a one-byte group count, then for each group a one-byte key, an Int32 entry
 * count and each entry's key and value as UInt32. Deserialize replaces any held data with a fresh
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class NestedDictionaryBlob : SerializableData
{
    private Dictionary<int, Dictionary<uint, uint>> _nestedData;

    public NestedDictionaryBlob(Dictionary<int, Dictionary<uint, uint>> nestedData)
    {
        SetNestedData(nestedData);
    }

    public NestedDictionaryBlob(byte[] data) : base(data)
    {
    }

    public Dictionary<int, Dictionary<uint, uint>> GetNestedData()
    {
        return _nestedData;
    }

    private void SetNestedData(Dictionary<int, Dictionary<uint, uint>> nestedData)
    {
        _nestedData = nestedData;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            // Convert.ToByte throws OverflowException for more than 255 groups or a group key
            // outside 0 to 255.
            writer.Write(Convert.ToByte(GetNestedData().Count));
            foreach (KeyValuePair<int, Dictionary<uint, uint>> group in GetNestedData())
            {
                writer.Write(Convert.ToByte(group.Key));
                writer.Write(group.Value.Keys.Count);
                foreach (KeyValuePair<uint, uint> entry in group.Value)
                {
                    writer.Write(entry.Key);
                    writer.Write(entry.Value);
                }
            }
            return stream.ToArray();
        }
    }

    public override void Deserialize(byte[] data)
    {
        SetNestedData(new Dictionary<int, Dictionary<uint, uint>>());

        using (MemoryStream stream = new MemoryStream(data))
        using (BinaryReader reader = new BinaryReader(stream))
        {
            int groupCount = Convert.ToInt32(reader.ReadByte());
            for (int i = 0; i < groupCount; i++)
            {
                int groupKey = Convert.ToInt32(reader.ReadByte());
                Dictionary<uint, uint> group = new Dictionary<uint, uint>();
                // A group key that repeats in the data makes Dictionary.Add throw.
                GetNestedData().Add(groupKey, group);

                // Example: one group with key 3 and one entry 7 to 9 takes 1 + 1 + 4 + 4 + 4 = 14
                // bytes.
                int entryCount = reader.ReadInt32();
                for (int j = 0; j < entryCount; j++)
                {
                    uint key = reader.ReadUInt32();
                    uint value = reader.ReadUInt32();
                    group.Add(key, value);
                }
            }
        }
    }
}
