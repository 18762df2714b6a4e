/*
 * Serializes an int and then a float, 4 bytes each and 8 in total, and reads them back in the same
 * order.
 */
using System.IO;

internal sealed class IntFloatPayload : SerializableData
{
	public int Amount;

	public float Rate;

	public IntFloatPayload(int amount, float rate)
	{
		this.Amount = amount;
		this.Rate = rate;
	}

	public IntFloatPayload(byte[] data) : base(data)
	{
	}

	public override byte[] Serialize()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				binaryWriter.Write(this.Amount);
				binaryWriter.Write(this.Rate);
				return memoryStream.ToArray();
			}
		}
	}

	/// <summary>
	/// This reads in the same order that Serialize writes. Data shorter than 8 bytes makes
	/// BinaryReader throw EndOfStreamException.
	/// </summary>
	public override void Deserialize(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			using (BinaryReader binaryReader = new BinaryReader(memoryStream))
			{
				this.Amount = binaryReader.ReadInt32();
				this.Rate = binaryReader.ReadSingle();
			}
		}
	}
}
