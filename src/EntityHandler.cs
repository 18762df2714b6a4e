/*
 * A part on a cube that takes its share of the damage dealt to that cube before the cube does:
 * it names its cube (tjd), is told of each hit on the cube and may consume some of its damage
 * (tjo), and lets go when its player's parts are released (tjk).
 */
internal interface EntityHandler
{
    CubeData tjd();

    void tjo(CubeData cube, CubeDamageDistributor.DamageEventArgs damage);

    void tjk();
}
