/// <summary>
/// WeaponStats for TeslaRam with fixed 5f and 0f plus the caller's _critical_Weapons.
/// </summary>
internal sealed class TeslaRamWeapon : WeaponStats
{
    internal TeslaRamWeapon(int _critical_Weapons) : base(5f, 0f, _critical_Weapons, WeaponCategory.TeslaRam)
    {
    }
}
