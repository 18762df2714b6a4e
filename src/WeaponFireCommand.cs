/*
 * Replays a shot for the TargetPacket handed to Inject, which must be called before Execute.
 * Execute stops unless three checks pass: the packet's Index maps to a player id, that player is
 * alive, and a weapon object exists for the packet's Cell and Index. It then picks the weapon
 * category from the stats stored under the cell's grid key. Finally it calls that category's
 * firing or impact method, aimed at the packet's Position.
 */
using Svelto.Command;
using Svelto.IoC;
using UnityEngine;

internal sealed class WeaponFireCommand : ICommand, IInjectableCommand
{
    public WeaponFireCommand()
    {
    }

    [Inject]
    public CameraProbe WeaponRegistry
    {
        private get { return _weaponRegistry; }
        set { _weaponRegistry = value; }
    }

    [Inject]
    public ITargetRegistry TargetRegistry
    {
        private get { return _targetRegistry; }
        set { _targetRegistry = value; }
    }

    [Inject]
    public TargetIndexTable WeaponStatus
    {
        private get { return _weaponStatus; }
        set { _weaponStatus = value; }
    }

    [Inject]
    public AmmoService WeaponSlots
    {
        private get { return _weaponSlots; }
        set { _weaponSlots = value; }
    }

    [Inject]
    public ModelRepository ObjectLocator
    {
        private get { return _objectLocator; }
        set { _objectLocator = value; }
    }

    public ICommand Inject(object data)
    {
        // Data that is not a TargetPacket leaves _packet null.
        _packet = data as TargetPacket;
        return this;
    }

    public void Execute()
    {
        if (!WeaponStatus.Contains(TargetType.Player, _packet.Index))
            return;

        int tmpPlayerID = WeaponStatus.Get(TargetType.Player, _packet.Index);
        if (!TargetRegistry.IsAlive(TargetType.Player, tmpPlayerID))
            return;

        GameObject tmpWeaponObject = ObjectLocator.GetWeaponObject(_packet.Cell, _packet.Index);
        if (___isMissing(tmpWeaponObject))
            return;

        BaseWeapon tmpWeapon = tmpWeaponObject.GetComponentInChildren<BaseWeapon>();
        WeaponStats tmpStats = WeaponSlots.GetWeapons(_packet.Index)[_packet.Cell.GridKey()];
        // Aim runs from the muzzle to the packet's Position. A muzzle at (0,0,0) and a Position at
        // (3,4,0) give (3,4,0), whose length 5 is the distance passed for a laser shot.
        Vector3 tmpDirection = _packet.Position - tmpWeapon.GetWeapon().GetMuzzlePosition();

        // Categories other than these three fall through with no effect.
        switch (tmpStats.GetCategory())
        {
            case WeaponCategory.LaserCannon:
                (tmpWeapon.GetWeapon() as InstantWeaponBehaviour).FireProjectile(_packet.TargetKind, _packet.IsPrimary, _packet.IsSecondary, Vector3.up, tmpDirection, tmpDirection.magnitude, false, false, null);
                break;
            case WeaponCategory.PlasmaCannon:
                (tmpWeapon.GetWeapon() as PlasmaCannonController).PlayImpactEffects(_packet.Position, _packet.Position, Vector3.up, false, _packet.IsSecondary, null, _packet.TargetKind);
                break;
            case WeaponCategory.RailGun:
                (tmpWeapon.GetWeapon() as RailGunWeapon).FireShot(false, _packet.IsPrimary, _packet.IsSecondary, Vector3.up, tmpDirection, false, false, (CubeData)null, _packet.TargetKind);
                break;
        }
    }

    bool ___isMissing(GameObject weaponObject)
    {
        // Unity's overloaded equality also treats a destroyed object as null here.
        return weaponObject == null;
    }

    TargetPacket _packet;
    CameraProbe _weaponRegistry;
    ITargetRegistry _targetRegistry;
    TargetIndexTable _weaponStatus;
    AmmoService _weaponSlots;
    ModelRepository _objectLocator;
}
