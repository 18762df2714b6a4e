/*
 * Where a computer-controlled machine's weapons aim: its shooting sets the aim point.
 */
public sealed class AIWeaponRaycast : WeaponRaycast
{
}
