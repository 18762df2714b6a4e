/*
 * Converts a list of item groups to bytes and back. The layout is a group count byte, then for
 * each group an index byte and an item-count byte, and for each item a stat-id byte followed by
 * the amount read back as a four-byte uint. Example: one group with index 2 holding one item takes
 * 1+1+1+1+4 = 8 bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class MachineLayoutMessage : SerializableData
{
	private List<ItemGroup> _layouts;

	public MachineLayoutMessage(List<ItemGroup> layouts)
	{
		SetLayouts(layouts);
	}

	public MachineLayoutMessage(byte[] data) : base(data)
	{
	}

	public List<ItemGroup> GetLayouts()
	{
		return _layouts;
	}

	private void SetLayouts(List<ItemGroup> layouts)
	{
		_layouts = layouts;
	}

	public override byte[] Serialize()
	{
		using (MemoryStream stream = new MemoryStream())
		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			// Convert.ToByte throws OverflowException above 255, so group counts, indices, item
			// counts and stat IDs must fit in 0..255.
			writer.Write(Convert.ToByte(GetLayouts().Count));
			for (int i = 0; i < GetLayouts().Count; i++)
			{
				ItemGroup group = GetLayouts()[i];
				writer.Write(Convert.ToByte(group.GetGroupIndex()));
				writer.Write(Convert.ToByte(group.GetItems().Count));
				for (int j = 0; j < group.GetItems().Count; j++)
				{
					StatEntry stat = group.GetItems()[j];
					writer.Write(Convert.ToByte((uint)stat.GetStatId()));
					// Deserialize reads this back with ReadUInt32, so the value written here must
					// occupy exactly four bytes.
					writer.Write(stat.GetAmount());
				}
			}
			return stream.ToArray();
		}
	}

	public override void Deserialize(byte[] data)
	{
		using (MemoryStream stream = new MemoryStream(data))
		using (BinaryReader reader = new BinaryReader(stream))
		{
			// Each call replaces the list instead of appending to it.
			SetLayouts(new List<ItemGroup>());
			int groupCount = Convert.ToInt32(reader.ReadByte());
			for (int i = 0; i < groupCount; i++)
			{
				int groupIndex = Convert.ToInt32(reader.ReadByte());
				int itemCount = Convert.ToInt32(reader.ReadByte());
				List<StatEntry> items = new List<StatEntry>();
				for (int j = 0; j < itemCount; j++)
				{
					InGameStatId statId = (InGameStatId)Convert.ToUInt32(reader.ReadByte());
					uint amount = reader.ReadUInt32();
					items.Add(new StatEntry(statId, amount));
				}
				GetLayouts().Add(new ItemGroup(groupIndex, items));
			}
		}
	}
}
