/*
 * The recent states and inputs of each remote machine, kept in ring buffers so that its motion
 * can be interpolated and replayed: the state history by machine index (filled with the machine
 * as it was placed until snapshots arrive), the input history by player id.
 */
using System.Collections.Generic;

internal sealed class ReplayBuffers
{
    const int HistorySize = 32;

    readonly Dictionary<int, PlayerHistoryBuffer<CubeList>> _states = new Dictionary<int, PlayerHistoryBuffer<CubeList>>();
    readonly Dictionary<int, PlayerHistoryBuffer<Timeline>> _inputs = new Dictionary<int, PlayerHistoryBuffer<Timeline>>();

    public void Store(int playerId, int machineIndex, List<BodyPart> parts)
    {
        if (!_states.ContainsKey(machineIndex))
        {
            _states.Add(machineIndex, new PlayerHistoryBuffer<CubeList>(HistorySize));
            _states[machineIndex].Fill(PlacedState(parts));
        }
        if (!_inputs.ContainsKey(playerId))
        {
            _inputs.Add(playerId, new PlayerHistoryBuffer<Timeline>(HistorySize));
        }
    }

    /* The machine as it was placed, which stands in the state history until the first snapshot
       arrives: each body's centre of mass and rotation. */
    static CubeList PlacedState(List<BodyPart> parts)
    {
        CubeList state = new CubeList();
        state.entities = new CubeList.BodyState[parts.Count];
        for (int i = 0; i < parts.Count; i++)
        {
            state.entities[i] = new CubeList.BodyState();
            state.entities[i].position = parts[i].rigidBody.worldCenterOfMass;
            state.entities[i].rotation = parts[i].rigidBody.rotation;
        }
        return state;
    }

    public PlayerHistoryBuffer<CubeList> GetCubeList(int machineIndex)
    {
        PlayerHistoryBuffer<CubeList> states;
        return _states.TryGetValue(machineIndex, out states) ? states : null;
    }

    public PlayerHistoryBuffer<Timeline> GetTimeline(int playerId)
    {
        PlayerHistoryBuffer<Timeline> inputs;
        return _inputs.TryGetValue(playerId, out inputs) ? inputs : null;
    }

    public void RemoveCubeList(int machineIndex)
    {
        _states.Remove(machineIndex);
    }

    public void RemoveTimeline(int playerId)
    {
        _inputs.Remove(playerId);
    }
}
