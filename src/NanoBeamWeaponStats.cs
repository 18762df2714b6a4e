/// <summary>
/// only works on Nano Beam Weapons
/// </summary>
internal sealed class NanoBeamWeaponStats : WeaponStats
{
    /// <summary>
    /// Returns the third constructor argument, stored in critical_Count.
    /// </summary>
    public int GetRange()
    {
        return critical_Count;
    }
    /// <summary>
    /// Returns the second constructor argument, which the constructor also passes on to the base
    /// class.
    /// </summary>
    public int GetLevel()
    {
        return critical_Weapons;
    }

    int critical_Weapons;
    int critical_Count;
    /// <summary>
    /// Always passes 0f as the base's second argument and fixes the category to NanoBeam.
    /// </summary>
    public NanoBeamWeaponStats(float _heat, int _critical_Weapons, int _critical_Count) : base(_heat, 0f, _critical_Weapons, WeaponCategory.NanoBeam)
    {
        this.critical_Count = _critical_Count;
        this.critical_Weapons = _critical_Weapons;
    }
}
