/*
 * The game server accepted the local machine's self heal: the healed cubes get their health back.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class HealSelfResponseCommand : ICommand, IInjectableCommand
{
    FireWeaponAtTowerMessage _data;

    [Inject]
    internal HealingDistributor Healing { private get; set; }

    [Inject]
    internal CameraProbe Grids { private get; set; }

    [Inject]
    internal TargetAssignments Players { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as FireWeaponAtTowerMessage;
        return this;
    }

    public void Execute()
    {
        int playerId = Players.GetPlayerSlot();
        ChunkStorage grid = Grids.ulv(TargetType.Player, _data.towerIndex);
        foreach (FireRequest heal in _data.hits)
        {
            Cube cube = grid.GetCube(heal.Location);
            if (cube != null)
            {
                Healing.ApplyHealTick(playerId, cube.GetData(), heal.Amount, false, 0);
            }
        }
    }
}
