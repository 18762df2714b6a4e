/*
 * Converts a two-level table, from a small int group key to a map of uint pairs, to a compact
 * binary layout and back. The layout is: the group count as one byte, then for each group its key
 * as one byte, its entry count as a 4-byte int, and each entry's key and value as 4-byte uints.
 * Deserialize replaces the table with a new one built from that layout.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Svelto.ServiceLayer;
using Assets.Scripts.UI.Garage;

internal sealed class SaleTableSerializer : SerializableData
{
    private Dictionary<int, Dictionary<uint, uint>> sales;

    public SaleTableSerializer(Dictionary<int, Dictionary<uint, uint>> table)
    {
        this.SetSales(table);
    }
    public SaleTableSerializer(byte[] data) : base(data)
    {
    }
    public Dictionary<int, Dictionary<uint, uint>> GetSales()
    {
        return this.sales;
    }
    void SetSales(Dictionary<int, Dictionary<uint, uint>> table)
    {
        this.sales = table;
    }
    public override byte[] Serialize()
    {
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // Convert.ToByte throws OverflowException for more than 255 groups or a group key
                // outside 0-255. For example, one group 2 holding {10: 5} takes 1 + 1 + 4 + 8 = 14
                // bytes.
                binaryWriter.Write(Convert.ToByte(this.GetSales().Count));
                foreach (KeyValuePair<int, Dictionary<uint, uint>> group in this.GetSales())
                {
                    binaryWriter.Write(Convert.ToByte(group.Key));
                    // The entry count is a full Int32, so the number of entries in a group has no
                    // one-byte limit.
                    binaryWriter.Write(group.Value.Keys.Count);
                    foreach (KeyValuePair<uint, uint> entry in group.Value)
                    {
                        binaryWriter.Write(entry.Key);
                        binaryWriter.Write(entry.Value);
                    }
                }
                result = memoryStream.ToArray();
            }
        }
        return result;
    }
    public override void Deserialize(byte[] data)
    {
        // Starts from an empty table, so previous contents are discarded. A repeated group or
        // entry key in the data makes Add throw ArgumentException.
        this.SetSales(new Dictionary<int, Dictionary<uint, uint>>());
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
            {
                int groupCount = Convert.ToInt32(binaryReader.ReadByte());
                for (int i = 0; i < groupCount; i++)
                {
                    int key = Convert.ToInt32(binaryReader.ReadByte());
                    Dictionary<uint, uint> dictionary = new Dictionary<uint, uint>();
                    // The group is added before its entries are read, so a stream that ends early
                    // throws and leaves a partly filled table.
                    this.GetSales().Add(key, dictionary);
                    int entryCount = binaryReader.ReadInt32();
                    for (int j = 0; j < entryCount; j++)
                    {
                        uint entryKey = binaryReader.ReadUInt32();
                        uint value = binaryReader.ReadUInt32();
                        dictionary.Add(entryKey, value);
                    }
                }
            }
        }
    }
}
