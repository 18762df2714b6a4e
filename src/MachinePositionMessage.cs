/*
 * Carries one machine position as a network message, compressed with DataCompressor's
 * MachinePosition settings and logged on both write and read.
 */
using System.IO;
using UnityEngine;

sealed class MachinePositionMessage : SerializableData
{
	public Vector3 Position;

	public MachinePositionMessage(Vector3 machinePosition)
	{
		Position = machinePosition;
	}

	public MachinePositionMessage(byte[] eventData)
		: base(eventData)
	{
	}

	public override byte[] Serialize()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				// The components are written x, y, z, and Deserialize reads them back as three
				// Int16 values in that order, so the two layouts must stay in step.
				DataCompressor.V3Compressed v3Compressed = DataCompressor.CompressVector3(Position, DataCompressor.CompressionType.MachinePosition);
				binaryWriter.Write(v3Compressed.x);
				binaryWriter.Write(v3Compressed.y);
				binaryWriter.Write(v3Compressed.z);
				Utility.Console.Log(StringResolver.ResolveString(85240360) + Position + StringResolver.ResolveString(85240515) + v3Compressed.ToString() + StringResolver.ResolveString(85240569));
				return memoryStream.ToArray();
			}
		}
	}

	public override void Deserialize(byte[] data)
	{
		using (MemoryStream input = new MemoryStream(data))
		{
			using (BinaryReader binaryReader = new BinaryReader(input))
			{
				DataCompressor.V3Compressed compressedPosition;
				compressedPosition = new DataCompressor.V3Compressed();
				// Each ReadInt16 consumes two bytes, so the three components take six bytes in
				// total.
				compressedPosition.x = binaryReader.ReadInt16();
				compressedPosition.y = binaryReader.ReadInt16();
				compressedPosition.z = binaryReader.ReadInt16();
				Position = DataCompressor.DecompressVector3(compressedPosition, DataCompressor.CompressionType.MachinePosition);
				Utility.Console.Log(StringResolver.ResolveString(85240566) + Position + StringResolver.ResolveString(85240515) + compressedPosition.ToString() + StringResolver.ResolveString(85240569));
			}
		}
	}
}
