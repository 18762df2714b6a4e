/*
 * Holds one garage's slots, cost, level and locked flag as plain fields.
 */
using System.Collections.Generic;

internal sealed class GarageDataResponse
{
	public List<GarageSlotDependency> Slots;

	public uint Cost;

	public uint Level;

	public bool IsLocked;
}
