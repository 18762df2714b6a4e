/*
 * Packs a byte and a short into a three-byte array and reads them back in the same order.
 */
using System.IO;

internal sealed class ByteShortPayload : SerializableData
{
	public int ShortValue;

	public int ByteValue;

	public ByteShortPayload(byte[] data)
		: base(data)
	{
	}

	public ByteShortPayload(int byteValue, int shortValue)
	{
		ByteValue = byteValue;
		ShortValue = shortValue;
	}

	public override byte[] Serialize()
	{
		using MemoryStream output = new MemoryStream();
		using BinaryWriter binaryWriter = new BinaryWriter(output);
		// The casts keep only the low bits. A ByteValue of 300 is written as 44, and a ShortValue
		// of 40000 reads back as -25536.
		binaryWriter.Write((byte)ByteValue);
		binaryWriter.Write((short)ShortValue);
		return output.ToArray();
	}

	public override void Deserialize(byte[] content)
	{
		using MemoryStream input = new MemoryStream(content);
		using BinaryReader binaryReader = new BinaryReader(input);
		ByteValue = binaryReader.ReadByte();
		ShortValue = binaryReader.ReadInt16();
	}
}
