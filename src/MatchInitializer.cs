/*
 * Restarts the registered controller when the local player's slot is selected, and runs a
 * target-selection command for every selection. The subscriptions to player selection and
 * controller creation are made on injection and removed on framework destruction.
 */
using UnityEngine;
using Svelto.DataStructures;

using Svelto.Context;

internal sealed class MatchInitializer : ComponentBase2, IWaitForFrameworkDestruction {
    ControllerBase controller;
    SelectPlayerTargetCommand selectTargetCommand;
    [Svelto.IoC.Inject]
    internal IntEventSource playerSelectedSource { private get; set; }
    [Svelto.IoC.Inject]
    internal ComponentEvents componentEvents { get; private set; }
    [Svelto.IoC.Inject]
    internal TargetAssignments targetAssignments { get; private set; }
    [Svelto.IoC.Inject]
    internal ICommandFactory commandFactory { get; private set; }
    public void OnDependenciesInjected() {
        playerSelectedSource.Subscribe(OnPlayerSelected);
        componentEvents.AddOnCreated(OnControllerRegistered);
        selectTargetCommand = commandFactory.Build<SelectPlayerTargetCommand>();
    }
    public void OnFrameworkDestroyed() {
        playerSelectedSource.Unsubscribe(OnPlayerSelected);
        componentEvents.RemoveOnCreated(OnControllerRegistered);
    }

    void OnControllerRegistered(ControllerBase registeredController) {
        // Only the most recently created controller is kept, and each creation replaces it.
        controller = registeredController;
    }
    void OnPlayerSelected(int playerId) {
        // The restart happens only for the local slot, while the command runs for any selected
        // player.
        if (playerId == targetAssignments.GetPlayerSlot()) {
            controller.Restart();
        }
        selectTargetCommand.Inject(playerId).Execute();
    }
}
