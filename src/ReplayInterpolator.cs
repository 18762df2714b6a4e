/*
 * Replays recorded state for one client by interpolating between consecutive snapshots in a ring
 * buffer on each fixed tick. FixedTick blends each body part's position and rotation and the
 * weapon aim point between the current and next frame. It sends each recorded input whose time
 * falls in this tick to the client, and advances a frame once the elapsed time covers the gap.
 * SetPing, OnEnable and Tick do nothing.
 */
using System;
using System.Collections.Generic;
using Svelto.ECS;
using Svelto.DataStructures;
using Svelto.Tasks.ExtraLean;
using UnityEngine;

sealed class ReplayInterpolator : IMachineUpdater
{
    int _clientId;

    EventDispatcher _machineManager;
    PlayerHistoryBuffer<CubeList> _playerStates;
    PlayerHistoryBuffer<Timeline> _playerInputs;
    List<BodyPart> _playerComponents;
    WeaponRaycast _weaponRaycast;

    /// <summary>
    /// The ring-buffer frame being played from; _currentTimeSinceLastTick holds the time already
    /// played past that frame's timestamp.
    /// </summary>
    int _currentStoreIndex;
    float _currentTimeSinceLastTick;

    float _latestStateTimestamp;

    public ReplayInterpolator(int clientId, PlayerHistoryBuffer<CubeList> playerStates, PlayerHistoryBuffer<Timeline> playerInputs, EventDispatcher machineManager, List<BodyPart> playerComponents, WeaponRaycast weaponRaycast)
    {
        _machineManager = machineManager;
        _clientId = clientId;
        _playerStates = playerStates;
        _playerInputs = playerInputs;
        _playerComponents = playerComponents;
        _weaponRaycast = weaponRaycast;
    }

    public void SetPing(float ping)
    {}

    public void OnEnable()
    {}

    public float GetCurrentTime()
    {
        return _latestStateTimestamp;
    }

    public void FixedTick(float delta)
    {
        if (_playerStates == null || _playerComponents == null)
            return;

        CubeList nextstate;
        CubeList state;
        int nextStoreIndex;

        // The next index wraps at the buffer capacity: with capacity 8 and a current index of 7,
        // the next frame is 0.
        int count = _playerStates.GetCapacity();
        int end = _playerStates.GetWriteIndex();

        nextStoreIndex = (_currentStoreIndex + 1) % count;
        // End reached or next state doesn't exist yet
        if (nextStoreIndex == end || (_currentStoreIndex == end))
            return;

        state = _playerStates.GetFrame(_currentStoreIndex);
        nextstate = _playerStates.GetFrame(nextStoreIndex);
        float gap = nextstate.timeStamp - state.timeStamp;
        // index walks state.playerStates in step with _playerComponents, but only advances for
        // parts that have a handle, so the n-th part with a handle reads the n-th stored state.
        int index = 0;

        foreach (BodyPart pair in _playerComponents)
        {
            if (pair.playerHandle == null)
                continue;

            var playerState = state.playerStates[index];
            var nextPlayerState = nextstate.playerStates[index];

            // The blend factor is elapsed time over the frame gap: with frames 0.1 apart and 0.05
            // elapsed, values are taken halfway between the two frames.
            Vector3 position = Vector3.Lerp(playerState.position, nextPlayerState.position, _currentTimeSinceLastTick / gap);
            Quaternion rotation = Quaternion.Slerp(playerState.rotation, nextPlayerState.rotation, _currentTimeSinceLastTick / gap);

            pair.playerHandle.position = position;
            pair.playerHandle.rotation = rotation;

            ++index;
        }

        Vector3 aimPoint = Vector3.Lerp(state.weaponRaycastState.aimPoint, nextstate.weaponRaycastState.aimPoint, _currentTimeSinceLastTick / gap);
        _weaponRaycast.aimPoint = aimPoint;
        _latestStateTimestamp = state.timeStamp + _currentTimeSinceLastTick;

        Timeline[] inputs = _playerInputs.GetFramesBetween(state.timeStamp + _currentTimeSinceLastTick, state.timeStamp + _currentTimeSinceLastTick + delta);

        foreach (Timeline input in inputs)
        {
            Utility.Console.Log(StringResolver.ResolveString(85279123) + input.horizontalAxis + StringResolver.ResolveString(85318533) + input.forwardAxis);
            _machineManager.SendToClient(NetworkEvents.NetworkEvent.OnPlayerInputChanged, _clientId, new CommandPayload(_clientId, new TuningData(input.horizontalAxis, input.forwardAxis, input.moveUpwards, input.moveDown, input.toggleLight), new AlignmentRectifierInput(input.pulseAR)));
        }

        _currentTimeSinceLastTick += delta;

        // Leftover time carries into the next frame pair: with a gap of 0.1, an elapsed time of
        // 0.12 leaves 0.02 after advancing.
        if (_currentTimeSinceLastTick >= gap)
        {
            _currentTimeSinceLastTick -= gap;
            _currentStoreIndex++;

            if (_currentStoreIndex >= _playerStates.GetCapacity())
                _currentStoreIndex = 0;
        }
    }

    public void Tick(float delta)
    {}
}
