/*
 * The base of a machine's weapon controllers (fire timing, beam firing): the weapons it drives,
 * the player who owns them, and whether they are the local player's.
 */
using System.Collections.Generic;

internal class ControllerBase
{
    readonly List<WeaponController> _weapons = new List<WeaponController>();

    protected int OwnerId { get; private set; }

    protected bool IsLocalPlayer { get; private set; }

    protected IList<WeaponController> Weapons
    {
        get { return _weapons; }
    }

    public void RegisterWeapon(WeaponController weapon)
    {
        _weapons.Add(weapon);
    }

    public void UnregisterWeapon(WeaponController weapon)
    {
        _weapons.Remove(weapon);
    }

    public void SetOwner(int ownerId)
    {
        OwnerId = ownerId;
    }

    /// <summary>
    /// The local player's machine was selected: these weapons are the local player's.
    /// </summary>
    public void __n8cddbbf4c007b240b79f36de()
    {
        IsLocalPlayer = true;
    }
}
