/*
 * A weapon that its fire timing lets fire takes its shot.
 */
using Svelto.Command;

internal sealed class BuildingRequest : ICommand
{
    readonly WeaponController _weapon;

    public BuildingRequest(WeaponController weapon)
    {
        _weapon = weapon;
    }

    public void Execute()
    {
        _weapon.Simulate();
    }
}
