/*
 * Another player's nano beam started, stopped or met something: the beam of that player's weapon
 * shows it.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class NanoBeamFireStateCommand : ICommand, IInjectableCommand
{
    NanoBeamStateData _data;

    [Inject]
    internal WeaponFireDispatcher Weapons { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as NanoBeamStateData;
        return this;
    }

    public void Execute()
    {
        BeamHitState hitState = new BeamHitState();
        hitState.hitSomething = _data.hitSomething;
        hitState.hitSelf = _data.hitSelf;
        hitState.hitTeamMate = _data.hitTeamMate;
        hitState.hitTarget = _data.hitTarget;
        hitState.started = _data.started;
        hitState.stopped = _data.stopped;
        hitState.targetType = _data.targetType;
        Weapons.FireNanoBeam(_data.weaponCell, _data.shooterId, hitState, _data.target);
    }
}
