/// <summary>
/// Weapon families from plasma to scout, with PLASMA as zero.
/// </summary>
public enum WeaponType
{
	PLASMA,
	RAIL,
	SMG,
	NANO,
	TESLA,
	SCOUT
}
