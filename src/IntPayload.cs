/*
 * Turns one int into the four-byte form written by BinaryWriter and reads it back.
 */
using System.IO;

internal sealed class IntPayload : SerializableData
{
	public int Value;

	public IntPayload(byte[] data)
		: base(data)
	{
	}

	public IntPayload(int value)
	{
		Value = value;
	}

	public override byte[] Serialize()
	{
		using MemoryStream output = new MemoryStream();
		using BinaryWriter binaryWriter = new BinaryWriter(output);
		binaryWriter.Write(Value);
		return output.ToArray();
	}

	public override void Deserialize(byte[] content)
	{
		using MemoryStream input = new MemoryStream(content);
		using BinaryReader binaryReader = new BinaryReader(input);
		// Reads only the first four bytes. A shorter array makes ReadInt32 throw
		// EndOfStreamException.
		Value = binaryReader.ReadInt32();
	}
}
