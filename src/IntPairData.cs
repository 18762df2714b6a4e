/*
 * Holds two integers and serializes them as two single bytes, B first and then A. The two-argument
 * constructor stores first in B and second in A, so the bytes come out in argument order.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Svelto.ServiceLayer;
using Assets.Scripts.UI.Garage;

internal sealed class IntPairData : SerializableData
{
	private int valueA;

	private int valueB;

	public IntPairData(int first, int second)
	{
		this.SetValueA(second);
		this.SetValueB(first);
	}

	public IntPairData(byte[] data) : base(data)
	{
	}

	public int GetValueA()
	{
		return this.valueA;
	}

	private void SetValueA(int value)
	{
		this.valueA = value;
	}

	public int GetValueB()
	{
		return this.valueB;
	}

	private void SetValueB(int value)
	{
		this.valueB = value;
	}

    public override byte[] Serialize()
    {
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // Convert.ToByte throws OverflowException for values outside 0-255, so only that
                // range can be serialized. For example, new IntPairData(3, 7) writes byte 3, then
                // byte 7.
                binaryWriter.Write(Convert.ToByte(this.GetValueB()));
                binaryWriter.Write(Convert.ToByte(this.GetValueA()));
                result = memoryStream.ToArray();
            }
        }
        return result;
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
            {
                // Reads back in the order written: the first byte goes to B and the second to A.
                this.SetValueB(Convert.ToInt32(binaryReader.ReadByte()));
                this.SetValueA(Convert.ToInt32(binaryReader.ReadByte()));
            }
        }
    }
}
