/*
 * The states of rail gun firing. A rail gun weapon idles, charges or is charged; its fire timing
 * controller rests, spins its guns up one by one, fires them or rests between shots. The
 * controller's names stand for the same values as the weapon's (a firing controller is one whose
 * guns are charged), and a charged gun is the one the aim marker shows ("Dead").
 */
internal partial class FireTimingController
{
    public enum FireState
    {
        Idle = 0,
        Charging = 1,
        Charged = 2,
        RESTING = 3,
        AT_REST = Idle,
        SPINNING_UP = Charging,
        FIRING = Charged,
        Dead = Charged
    }
}
