/*
 * The recent states and inputs of each remote machine, kept in ring buffers so that its motion
 * can be interpolated and replayed: the state history by machine index, the input history by
 * player id.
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
        }
        if (!_inputs.ContainsKey(playerId))
        {
            _inputs.Add(playerId, new PlayerHistoryBuffer<Timeline>(HistorySize));
        }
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
