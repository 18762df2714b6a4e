/// <summary>
/// Laser cannon stats built from damage and level, with the second base argument zero.
/// </summary>
internal sealed class LaserCannonWeapon : WeaponStats
{
    public LaserCannonWeapon(float damage, int level):
        base(damage, 0.0f, level, WeaponCategory.LaserCannon) {}
}
