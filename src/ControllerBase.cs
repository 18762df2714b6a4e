/*
 * The base of the controllers that time the firing of a machine's weapons: the weapons register
 * with it when equipped, it is told whose machine it serves, it is ticked once a frame with the
 * machine, and the weapons ask it whether they may fire. Rail guns charge and fire in turn
 * (FireTimingController), nano beams fire while a button is held (FireController).
 */
using UnityEngine;

internal abstract class ControllerBase
{
    public abstract void OnWeaponRegistered(WeaponController weapon);

    public abstract void OnWeaponUnregistered(WeaponController weapon);

    /// <summary>
    /// The player whose machine the weapons are on.
    /// </summary>
    public abstract void OnOwnerSet(int playerSlot);

    /// <summary>
    /// The local player's machine was selected: its weapons start from the beginning.
    /// </summary>
    public abstract void Restart();

    /// <summary>
    /// One frame of the machine's firing.
    /// </summary>
    public abstract void Tick(GameObject machine);

    public abstract bool MayFire(WeaponController weapon);

    /// <summary>
    /// Whether the weapons are firing.
    /// </summary>
    public abstract bool IsFiring();

    /// <summary>
    /// Whether a weapon fired this frame.
    /// </summary>
    public abstract bool FiredThisFrame();

    /// <summary>
    /// How long the weapons take to charge.
    /// </summary>
    public abstract float GetTotalChargeTime();

    public void RegisterWeapon(WeaponController weapon)
    {
        OnWeaponRegistered(weapon);
    }

    public void UnregisterWeapon(WeaponController weapon)
    {
        OnWeaponUnregistered(weapon);
    }

    public void SetOwner(int ownerId)
    {
        OnOwnerSet(ownerId);
    }

    public bool CanFire(WeaponController weapon)
    {
        return MayFire(weapon);
    }

    public float GetChargeTime()
    {
        return GetTotalChargeTime();
    }
}
