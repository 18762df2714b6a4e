/*
 * The local player is still in play when the team wins: the victory label of the battle's end
 * screen shows the result.
 */
using Svelto.Command;
using Svelto.IoC;
using UnityEngine;

internal sealed class ShowWinScreenCommand : ICommand
{
    [Inject]
    internal GameStateHolder GameState { private get; set; }

    public void Execute()
    {
        VictoryLabelSetter label = Object.FindObjectOfType<VictoryLabelSetter>();
        if (label != null)
        {
            label.SetVictoryLabel(GameState.GetResultName());
        }
    }
}
