/*
 * A local shot that damaged nothing: the other players are told where it ended, whether it hit
 * something there and whether it hit the shooter's own machine, so that they show the shot and
 * its impact (the game server passes it on as a fire miss).
 */
using Svelto.Command;
using Svelto.IoC;
using UnityEngine;

internal sealed class NoHitEffectsCommand : ICommand
{
    readonly Vector3 _hitPoint;
    readonly bool _hit;
    readonly WeaponController _weapon;
    readonly int _shooterId;
    readonly bool _hitSelf;
    readonly TargetType _targetType;

    public NoHitEffectsCommand(Vector3 hitPoint, bool hit, WeaponController weapon, int shooterId, bool hitSelf, TargetType targetType)
    {
        _hitPoint = hitPoint;
        _hit = hit;
        _weapon = weapon;
        _shooterId = shooterId;
        _hitSelf = hitSelf;
        _targetType = targetType;
    }

    [Inject]
    internal INetworkEventHandler NetworkSender { private get; set; }

    public void Execute()
    {
        TargetPacket packet = new TargetPacket(_shooterId, _weapon.GetByte3Offset(), _hitPoint, _hit, _hitSelf, _weapon.GetRange(), _targetType);
        NetworkSender.Handle(NetworkEvents.NetworkEvent.FireMiss, packet);
    }
}
