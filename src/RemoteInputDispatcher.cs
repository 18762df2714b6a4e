/*
 * Routes input received from the network to the MachineInputWrapperRemoteClient objects registered
 * per player id. Each accepted input is also recorded in that player's timeline buffer.
 */
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class RemoteInputDispatcher
{
    [Inject]
    public ReplayBuffers SessionSource { protected get; set; }

    [Inject]
    public TargetAssignments Thresholds { protected get; set; }

    [Inject]
    public TargetIndexTable TargetLocator { protected get; set; }

    private Dictionary<int, List<MachineInputWrapperRemoteClient>> clientsByPlayer = new Dictionary<int, List<MachineInputWrapperRemoteClient>>();

    public void RegisterClient(int a, MachineInputWrapperRemoteClient b)
    {
        // Several clients can share one id, and registering the same client twice adds it twice,
        // so it is then updated twice.
        if (!clientsByPlayer.ContainsKey(a))
        {
            clientsByPlayer[a] = new List<MachineInputWrapperRemoteClient>();
        }
        clientsByPlayer[a].Add(b);
    }

    public void ApplyInputs(RemoteInputData a)
    {
        foreach (var kvp in a.playerInputs)
        {
            // Ids for which IsPlayerSlot is true, and ids without registered clients, are skipped.
            // The input is recorded once per id, before the clients are updated, however many
            // clients that id has.
            if (!Thresholds.IsPlayerSlot(kvp.Key) && clientsByPlayer.ContainsKey(kvp.Key))
            {
                this.RecordInput(kvp.Key, kvp.Value);
                foreach (MachineInputWrapperRemoteClient item in clientsByPlayer[kvp.Key])
                {
                    item.horizontalAxis = kvp.Value.horizontalAxis;
                    item.forwardAxis = kvp.Value.forwardAxis;
                    item.moveUpwards = kvp.Value.moveUpwards;
                    item.moveDown = kvp.Value.moveDown;
                    item.pulseAR = kvp.Value.pulseAR;
                    item.toggleLight = kvp.Value.toggleLight;
                }
            }
        }
    }

    private void RecordInput(int a, RemoteInputData.PlayerInput b)
    {
        PlayerHistoryBuffer<Timeline> history = this.SessionSource.GetTimeline(a);
        // Nothing is recorded if the player has no history buffer or the input is null. Otherwise
        // the six values go into a fresh Timeline.
        if (history != null && b != null)
        {
            Timeline timeline = new Timeline();
            timeline.SetHorizontalAxis(b.horizontalAxis);
            timeline.SetForwardAxis(b.forwardAxis);
            timeline.SetMoveUpwards(b.moveUpwards);
            timeline.SetMoveDown(b.moveDown);
            timeline.pulseAR = b.pulseAR;
            timeline.SetToggleLight(b.toggleLight);
            history.Add(timeline);
        }
    }
}
