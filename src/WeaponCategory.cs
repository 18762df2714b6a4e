/// <summary>
/// Weapon categories, with NotAWeapon as zero for parts that do not fire.
/// </summary>
public enum WeaponCategory
{
    NotAWeapon,
    LaserCannon,
    PlasmaCannon,
    RailGun,
    NanoBeam,
    TeslaRam
}
