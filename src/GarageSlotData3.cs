using System.Collections.Generic;

internal sealed class GarageSlotData3
{
	public List<GarageSlotDependency> Slots;

	public uint Cost;

	public uint Level;

	public bool IsLocked;
}
