/*
 * Replays snapshots from a ring-buffered history onto body parts by interpolating between
 * consecutive frames. Each FixedTick blends the frame at the playback pointer with the next one by
 * elapsed time over their timestamp gap, then moves each body part that has a rigidbody to the
 * result. Playback never advances onto the buffer's write index. SetPing, OnEnable and Tick do
 * nothing, and GetCurrentTime always returns 0.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// sample of low cost reconciliation. It works pretty well and the code is dirt cheap compared to other techniques
/// </summary>
internal sealed class SnapshotInterpolator : IMachineUpdater
{
    PlayerHistoryBuffer<CubeList> updates;
    List<BodyPart> positionProps;
    /// <summary>
    /// currentStreamGhostPointer is the buffer index of the earlier frame in the pair being played.
    /// _currentTime is the time elapsed since that frame.
    /// </summary>
    int currentStreamGhostPointer;
    float _currentTime;

    public SnapshotInterpolator(PlayerHistoryBuffer<CubeList> _updates, List<BodyPart> _bodyParts)
    {
        updates = _updates;
        positionProps = _bodyParts;
    }

    public void SetPing(float ping)
    {
    }

    public float GetCurrentTime()
    {
        return 0;
    }
    public void OnEnable()
    {
    }

    public void FixedTick(float i)
    {
        if (updates == null || positionProps == null)
        {
            return;
        }

        int currentPointer;
        float dif;

        int numberOfstreamSnapshots = updates.GetCapacity();
        int pointer = updates.GetWriteIndex();

        // The next frame index wraps at the buffer's capacity, so with capacity 8 the frame after
        // index 7 is index 0.
        int nextPointer = (currentStreamGhostPointer + 1) % numberOfstreamSnapshots;
        //if the stream is finished
        if (nextPointer == pointer || currentStreamGhostPointer == pointer)
        {
            return;
        }

        CubeList current_snapshot = updates.GetFrame(currentStreamGhostPointer);
        CubeList next_snapshot = updates.GetFrame(nextPointer);

        // The timestamp gap between the two frames is the time over which they are blended.
        dif = next_snapshot.timeStamp - current_snapshot.timeStamp;

        // The entity index moves forward only for parts that have a rigidbody, so snapshot entity
        // i belongs to the i-th such part.
        currentPointer = 0;

        foreach (var part in positionProps)
        {
            if (part.rigidbody == null)
            {
                continue;
            }
            // With _currentTime 0.05 and a gap of 0.1, the blend factor is 0.5, half-way between
            // the two poses.
            Vector3 lPosition = Vector3.Lerp(current_snapshot.entities[currentPointer].position, next_snapshot.entities[currentPointer].position, _currentTime / dif);
            Quaternion lrotation = Quaternion.Slerp(current_snapshot.entities[currentPointer].rotation, next_snapshot.entities[currentPointer].rotation, _currentTime / dif);

            part.rigidbody.MovePosition(lPosition);
            part.rigidbody.MoveRotation(lrotation);

            currentPointer++;
        }

        _currentTime += i;

        // Once the gap has passed, the remainder is kept. With a gap of 0.1 and a time of 0.12,
        // playback continues 0.02 into the next pair, and the pointer wraps to 0 at capacity.
        if (_currentTime >= dif && currentStreamGhostPointer + 1 != pointer)
        {
            _currentTime -= dif;
            currentStreamGhostPointer++;
            if (currentStreamGhostPointer >= updates.GetCapacity())
            {
                currentStreamGhostPointer = 0;
            }
        }
    }


    public void Tick(float t)
    {
    }
}
