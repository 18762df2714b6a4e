/*
 * The fusion towers of the battle start in the state the game server gives: each tower's place
 * and state.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class FusionTowerInitCommand : ICommand, IInjectableCommand
{
    CompressedMachineState _data;

    [Inject]
    internal TargetTransformRegistry Transforms { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as CompressedMachineState;
        return this;
    }

    public void Execute()
    {
        for (int i = 0; i < _data.positions.Length; i++)
        {
            UnityEngine.Transform tower = Transforms.Get(TargetType.FusionTower, i);
            if (tower != null)
            {
                tower.position = _data.positions[i];
                tower.rotation = _data.rotations[i];
                tower.gameObject.SetActive(_data.states[i] != 0);
            }
        }
    }
}
