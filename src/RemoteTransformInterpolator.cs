/*
 * Replays a remote bot's body parts from a buffer of timestamped snapshots. Tick moves a local
 * clock forward, starting from the server time. Each FixedTick keeps that clock inside the
 * buffered time span, then for every body part finds the snapshots on either side of the clock,
 * moves the part to the interpolated position and rotation, and sets the weapon target point the
 * same way. A snapshot with a negative timestamp counts as an empty slot when counting and when
 * finding the oldest and newest times. A body part's index in the list is its index into each
 * snapshot's entity array.
 */
using System.Collections.Generic;
using UnityEngine;

class RemoteTransformInterpolator : IMachineUpdater
{
    private PlayerHistoryBuffer<CubeList> clientBuffer;

    List<BodyPart> clientEntities;

    WeaponRaycast weaponRaycast;

    /// <summary>
    /// Playback clock in server time; only Tick moves it forward, and FixedTick resets it when it
    /// leaves the buffered range.
    /// </summary>
    float currentTime;

    int localBotID = -1;

    public RemoteTransformInterpolator(int botId, PlayerHistoryBuffer<CubeList> buffer, List<BodyPart> entities, WeaponRaycast raycast, IServerTimeClient serverTime)
    {
        localBotID = botId;
        clientBuffer = buffer;
        clientEntities = entities;
        weaponRaycast = raycast;

        currentTime = serverTime.time;
    }

    public void SetPing(float ping)
    {
    }

    public void OnEnable()
    {
    }

    public float GetCurrentTime()
    {
        return currentTime;
    }

    /// <summary>
    /// Counts filled slots across the whole buffer capacity.
    /// </summary>
    int CountValidSnapshots()
    {
        int validCount = 0;

        int count = clientBuffer.GetCapacity();
        for (int i = 0; i != count; i++)
        {
            CubeList clientSnap = clientBuffer.GetFrame(i);

            if (clientSnap.timeStamp >= 0)
            {
                validCount++;
            }
        }

        return validCount;
    }

    /// <summary>
    /// Scans every slot for the latest snapshot at or before time and the earliest one strictly
    /// after it. Example: stamps 1.0, 1.1 and 1.2 with a time of 1.05 pick 1.0 and 1.1 and a lerp
    /// value of 0.5. When only one side is found, that snapshot's position is used as it is; when
    /// neither is found, the origin is used.
    /// </summary>
    Vector3 InterpolatePosition(int entityIndex, float time)
    {
        CubeList nextSnap;
        float prevSnapTime = float.MinValue;
        float nextSnapTime = float.MaxValue;
        float lerpValue;
        int i;
        int count;
        CubeList prevSnap;

        nextSnap = null;
        prevSnap = null;

        for (i = 0, count = clientBuffer.GetCapacity(); i != count; i++)
        {
            CubeList clientSnap = clientBuffer.GetFrame(i);
            if (clientSnap.timeStamp > time && clientSnap.timeStamp < nextSnapTime)
            {
                nextSnap = clientSnap;
                nextSnapTime = clientSnap.timeStamp;
            }
            if (clientSnap.timeStamp <= time && clientSnap.timeStamp > prevSnapTime)
            {
                prevSnap = clientSnap;
                prevSnapTime = clientSnap.timeStamp;
            }
        }

        // Worked out before the null checks, but used only when both snapshots were found and both
        // times are real stamps.
        lerpValue = (time - prevSnapTime) / (nextSnapTime - prevSnapTime);

        if (prevSnap == null && nextSnap != null)
        {
            return nextSnap.entities[entityIndex].position;
        }
        if (prevSnap != null && nextSnap == null)
        {
            return prevSnap.entities[entityIndex].position;
        }

        if (nextSnap == null && prevSnap == null)
        {
            return Vector3.zero;
        }
        else
        {
            return Vector3.Lerp(prevSnap.entities[entityIndex].position, nextSnap.entities[entityIndex].position, lerpValue);
        }
    }

    /// <summary>
    /// Same search as InterpolatePosition; rotations are blended with Slerp, and identity is
    /// returned when no snapshot is found.
    /// </summary>
    Quaternion InterpolateRotation(int entityIndex, float time)
    {
        CubeList nextSnap;
        float prevSnapTime = float.MinValue;
        float nextSnapTime = float.MaxValue;
        float lerpValue;
        int i;
        int count;
        CubeList prevSnap;

        nextSnap = null;
        prevSnap = null;

        for (i = 0, count = clientBuffer.GetCapacity(); i != count; i++)
        {
            CubeList clientSnap = clientBuffer.GetFrame(i);
            if (clientSnap.timeStamp > time && clientSnap.timeStamp < nextSnapTime)
            {
                nextSnap = clientSnap;
                nextSnapTime = clientSnap.timeStamp;
            }
            if (clientSnap.timeStamp <= time && clientSnap.timeStamp > prevSnapTime)
            {
                prevSnap = clientSnap;
                prevSnapTime = clientSnap.timeStamp;
            }
        }

        lerpValue = (time - prevSnapTime) / (nextSnapTime - prevSnapTime);

        if (prevSnap == null && nextSnap != null)
        {
            return nextSnap.entities[entityIndex].rotation;
        }
        if (prevSnap != null && nextSnap == null)
        {
            return prevSnap.entities[entityIndex].rotation;
        }

        if (nextSnap == null && prevSnap == null)
        {
            return Quaternion.identity;
        }
        else
        {
            return Quaternion.Slerp(prevSnap.entities[entityIndex].rotation, nextSnap.entities[entityIndex].rotation, lerpValue);
        }
    }

	/// <summary>
	/// Same search again, applied to the weapon's local target point.
	/// </summary>
	Vector3 InterpolateTargetPoint(float time)
	{
		CubeList nextSnap;
		float prevSnapTime = float.MinValue;
		float nextSnapTime = float.MaxValue;
		float lerpValue;
		int i;
		int count;
		CubeList prevSnap;

		nextSnap = null;
		prevSnap = null;

		for (i = 0, count = clientBuffer.GetCapacity(); i != count; i++)
		{
			CubeList clientSnap = clientBuffer.GetFrame(i);
			if (clientSnap.timeStamp > time && clientSnap.timeStamp < nextSnapTime)
			{
				nextSnap = clientSnap;
				nextSnapTime = clientSnap.timeStamp;
			}
			if (clientSnap.timeStamp <= time && clientSnap.timeStamp > prevSnapTime)
			{
				prevSnap = clientSnap;
				prevSnapTime = clientSnap.timeStamp;
			}
		}

		lerpValue = (time - prevSnapTime) / (nextSnapTime - prevSnapTime);

		if (prevSnap == null && nextSnap != null)
		{
			return nextSnap.weaponData.localTargetPoint;
		}
		if (prevSnap != null && nextSnap == null)
		{
			return prevSnap.weaponData.localTargetPoint;
		}

		if (nextSnap == null && prevSnap == null)
		{
			return Vector3.zero;
		}
		else
		{
			return Vector3.Lerp(prevSnap.weaponData.localTargetPoint, nextSnap.weaponData.localTargetPoint, lerpValue);
		}
	}

	/// <summary>
	/// Returns -1 when no slot holds a non-negative stamp; GetNewestTimestamp does the same.
	/// </summary>
	float GetOldestTimestamp()
    {
        int count = clientBuffer.GetCapacity();
        float minTime = float.MaxValue;
        CubeList clientSnap;

        bool anyGreater = false;

        for (int i = 0; i != count; i++)
        {
            clientSnap = clientBuffer.GetFrame(i);
            if (clientSnap.timeStamp >= 0 && clientSnap.timeStamp < minTime)
            {
                minTime = clientSnap.timeStamp;
                anyGreater = true;
            }
        }

        if (anyGreater)
        {
            return minTime;
        }
        return -1;
    }

    float GetNewestTimestamp()
    {
        int count = clientBuffer.GetCapacity();
        float maxTime = float.MinValue;

        CubeList clientSnap;

        bool anyGreater = false;

        for (int i = 0; i != count; i++)
        {
            clientSnap = clientBuffer.GetFrame(i);
            if (clientSnap.timeStamp >= 0 && clientSnap.timeStamp > maxTime)
            {
                maxTime = clientSnap.timeStamp;
                anyGreater = true;
            }
        }

        if (anyGreater)
        {
            return maxTime;
        }
        return -1;
    }

    public void Tick(float deltaTime)
    {
        currentTime += deltaTime;
    }

    /// <summary>
    /// Compares the average spacing of buffered snapshots with the nominal send interval. Example:
    /// stamps spanning 8 to 10 seconds over 20 valid snapshots give an average of 0.1, and a send
    /// rate of 20 gives an interval of 0.05, so the ratio is 2. Returns 1 when fewer than two
    /// snapshots are buffered or the span is at most 0.001.
    /// </summary>
    public float GetSendIntervalRatio()
    {
        float ratio = 1;

        int validCount;

        float newestTime = GetNewestTimestamp();
        float oldestTime = GetOldestTimestamp();
        validCount = CountValidSnapshots();

        float deltaTime = newestTime - oldestTime;

        if (deltaTime > 0.001f && validCount > 1)
        {
            float averageInterval = deltaTime / validCount;
            float sendInterval = 1 / UnityEngine.Network.sendRate;

            ratio = averageInterval / sendInterval;
        }

        return ratio;
    }

    public void FixedTick(float deltaTime)
    {
        // With no buffer or no entity list there is nothing to replay.
        if (clientBuffer == null || clientEntities == null)
        {
            return;
        }

        int index;
        float oldestTime;
        Vector3 position;
        Quaternion rotation;

        float newestTime = GetNewestTimestamp();

        oldestTime = GetOldestTimestamp();

        // Nothing moves until at least 20 valid snapshots are buffered, and each skipped fixed
        // step logs the bot id.
        if (CountValidSnapshots() < 20)
        {
            Utility.Console.Log(StringResolver.ResolveString(85279221) + localBotID);
            return;
        }

        // A clock past the newest stamp, or before the oldest, is reset to one second after the
        // oldest stamp, so playback starts again near the start of the buffer.
        if (currentTime > newestTime)
        {
            currentTime = oldestTime + 1;
        }
        if (currentTime < oldestTime)
        {
            currentTime = oldestTime + 1;
        }

        index = 0;
        foreach (BodyPart ev in clientEntities)
        {
            // A part whose _transform is null is skipped but still moves the index on, which keeps
            // the later parts lined up with the snapshot entity arrays.
            if (ev._transform == null)
            {
                index++;
                continue;
            }

            position = InterpolatePosition(index, currentTime);
            rotation = InterpolateRotation(index, currentTime);

            // Non-kinematic bodies go through MovePosition and MoveRotation; kinematic ones have
            // position and rotation set directly.
            if (!ev._transform.isKinematic)
            {
                ev._transform.MovePosition(position);
                ev._transform.MoveRotation(rotation);
            }
            else
            {
                ev._transform.position = position;
                ev._transform.rotation = rotation;
            }

            index++;
        }

        weaponRaycast.targetPoint = InterpolateTargetPoint(currentTime);
    }
}
