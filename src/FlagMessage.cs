/*
 * Wraps one boolean for transfer as bytes. Serialize writes it with BinaryWriter, and Deserialize
 * reads that byte back into the flag.
 */
using System.IO;

internal sealed class FlagMessage : SerializableData
{
	private bool isWaitingForStart;

	public FlagMessage(bool isWaitingForStart)
	{
		SetFlag(isWaitingForStart);
	}

	public FlagMessage(byte[] serializedData)
		: base(serializedData)
	{
	}

	public bool GetFlag()
	{
		return isWaitingForStart;
	}

	private void SetFlag(bool val)
	{
		isWaitingForStart = val;
	}

	public override byte[] Serialize()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				binaryWriter.Write(GetFlag());
				// BinaryWriter writes a boolean straight to the stream as one byte, 0 or 1, so
				// ToArray already holds it while the writer is still open.
				return memoryStream.ToArray();
			}
		}
	}

	public override void Deserialize(byte[] serializedData)
	{
		using (MemoryStream input = new MemoryStream(serializedData))
		{
			using (BinaryReader binaryReader = new BinaryReader(input))
			{
				// ReadBoolean takes one byte, nonzero meaning true, and throws
				// EndOfStreamException on an empty array.
				SetFlag(binaryReader.ReadBoolean());
			}
		}
	}
}
