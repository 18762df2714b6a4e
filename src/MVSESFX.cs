/*
 * The names of the sound events that weapons play by default: a shot, a projectile's trail and
 * its impacts on cubes, on electroplated cubes, on a fusion shield and on nothing.
 */
public static class MVSESFX
{
    public static class Weapon
    {
        public const string PulseCannonFire = "PulseCannonFire";
        public const string ProjectileTrail = "ProjectileTrail";
        public const string ProjectileImpactCube = "ProjectileImpactCube";
        public const string ProjectileImpactElectroplate = "ProjectileImpactElectroplate";
        public const string ProjectileFeedbackElectroplate = "ProjectileFeedbackElectroplate";
        public const string ProjectileImpactFusionShield = "ProjectileImpactFusionShield";
        public const string ProjectileImpactMiss = "ProjectileImpactMiss";
    }
}
