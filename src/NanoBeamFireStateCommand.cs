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
        hitState.abqs = _data.hitSomething;
        hitState.abqt = _data.hitSelf;
        hitState.abqu = _data.hitTeamMate;
        hitState.abqv = _data.hitTarget;
        hitState.abqw = _data.started;
        hitState.abqx = _data.stopped;
        hitState.abqy = _data.targetType;
        Weapons.FireNanoBeam(_data.weaponCell, _data.shooterId, hitState, _data.target);
    }
}
