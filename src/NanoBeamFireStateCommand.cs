/*
 * Another player's nano beam started, stopped or found a target: the beam of that player's weapon
 * shows it.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class NanoBeamFireStateCommand : ICommand, IInjectableCommand
{
    NanoBeamStateData _data;

    [Inject]
    internal ModelRepository Weapons { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as NanoBeamStateData;
        return this;
    }

    public void Execute()
    {
        UnityEngine.GameObject weaponObject = Weapons.GetWeaponObject(_data.ownerId, _data.weaponId);
        if (weaponObject != null)
        {
            Simulation.NanoBeam beam = weaponObject.GetComponentInChildren<Simulation.NanoBeam>();
            if (beam != null)
            {
                (beam.GetWeapon() as NanoBeamWeapon).UpdateBeamWithFlags(_data.started, _data.stopped, _data.hasTarget);
            }
        }
    }
}
