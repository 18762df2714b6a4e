/*
 * Stores exactly two flags and converts them to and from bytes with BinaryWriter and BinaryReader,
 * one byte per flag, so Serialize always produces two bytes.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

internal sealed class BoolPairData : SerializableData
{
	public bool[] Flags = new bool[2];

	public BoolPairData(byte[] data) : base(data)
	{
	}

	/// <summary>
	/// Copies only the first two entries of the given array; extra entries are ignored and a
	/// shorter array throws IndexOutOfRangeException.
	/// </summary>
	public BoolPairData(bool[] flags)
	{
		for (int i = 0; i < 2; i++)
		{
			this.Flags[i] = flags[i];
		}
	}

	public BoolPairData(bool flag)
	{
		for (int i = 0; i < 2; i++)
		{
			this.Flags[i] = flag;
		}
	}

	public override byte[] Serialize()
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				for (int i = 0; i < 2; i++)
				{
					binaryWriter.Write(this.Flags[i]);
				}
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
				for (int i = 0; i < 2; i++)
				{
					// Reads the flags in the same order Serialize wrote them; data shorter than
					// two bytes makes ReadBoolean throw EndOfStreamException.
					this.Flags[i] = binaryReader.ReadBoolean();
				}
			}
		}
	}
}
