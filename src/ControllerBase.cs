/*
 * The base of the controllers that time the firing of a machine's weapons: the weapons register
 * with it when equipped, it is told whose machine it serves, it is ticked once a frame with the
 * machine, and the weapons ask it whether they may fire. Rail guns charge and fire in turn
 * (FireTimingController), nano beams fire while a button is held (FireController).
 */
using UnityEngine;

internal abstract class ControllerBase
{
    public abstract void __n5c28685dddfaddf4506ac7fe(WeaponController weapon);

    public abstract void __n62668b743f962e52650ae23b(WeaponController weapon);

    /// <summary>
    /// The player whose machine the weapons are on.
    /// </summary>
    public abstract void __nc32be88e9851955d4ba23d67(int playerSlot);

    /// <summary>
    /// The local player's machine was selected: its weapons start from the beginning.
    /// </summary>
    public abstract void __n8cddbbf4c007b240b79f36de();

    /// <summary>
    /// One frame of the machine's firing.
    /// </summary>
    public abstract void __n4a35906e29d6d18c8e82ff30(GameObject machine);

    public abstract bool __n3a5fcba65e2bf83a7a32b682(WeaponController weapon);

    /// <summary>
    /// Whether the weapons are firing.
    /// </summary>
    public abstract bool __nc4d47bdf6f33e13db3029e0b();

    /// <summary>
    /// Whether a weapon fired this frame.
    /// </summary>
    public abstract bool __n2d09f3c7c09020cfb500c188();

    /// <summary>
    /// How long the weapons take to charge.
    /// </summary>
    public abstract float __n13827e5dc25aafd97f8d8a05();

    public void RegisterWeapon(WeaponController weapon)
    {
        __n5c28685dddfaddf4506ac7fe(weapon);
    }

    public void UnregisterWeapon(WeaponController weapon)
    {
        __n62668b743f962e52650ae23b(weapon);
    }

    public void SetOwner(int ownerId)
    {
        __nc32be88e9851955d4ba23d67(ownerId);
    }

    public bool CanFire(WeaponController weapon)
    {
        return __n3a5fcba65e2bf83a7a32b682(weapon);
    }

    public float GetChargeTime()
    {
        return __n13827e5dc25aafd97f8d8a05();
    }
}
