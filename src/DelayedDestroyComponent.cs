/*
 * The timing data of objects that go away after a while in a battle: gameplay objects removed
 * from play are destroyed a few seconds later, and map pings fade out; a player who pings too
 * often must wait for the fading pings to clear before pinging again.
 */
using System.Collections.Generic;
using UnityEngine;

internal class DelayedDestroyComponent : Svelto.ES.Legacy.IComponent
{
    float _delayToRemove;
    readonly Dictionary<GameObject, float> _toRemove = new Dictionary<GameObject, float>();
    readonly Dictionary<GameObject, float> _removed = new Dictionary<GameObject, float>();
    readonly Dictionary<GameObject, float> _pingTimes = new Dictionary<GameObject, float>();
    readonly Dictionary<GameObject, int> _pingTeams = new Dictionary<GameObject, int>();

    public float DestroyDelay = 3f;
    public float FadeDuration = 1f;
    public int MaxImageCount = 3;
    public int FadingCount;
    public float TimeToRemoveFadingImagePool = 5f;

    /* The fade time broadcast when the local player has pinged too often: the wait before the
       next ping. */
    [Svelto.IoC.Inject]
    internal FloatBroadcaster FadeTimes { set { value.AddListener(delayToRemoveInSeconds); } }

    public float delayToRemoveInSeconds()
    {
        return _delayToRemove;
    }

    public void delayToRemoveInSeconds(float seconds)
    {
        _delayToRemove = seconds;
    }

    public float destroyDelayInSeconds()
    {
        return DestroyDelay;
    }

    /// <summary>
    /// Objects taken out of play, by the time they were taken out.
    /// </summary>
    public Dictionary<GameObject, float> gameObjectsToRemoveAfterSeconds()
    {
        return _toRemove;
    }

    public Dictionary<GameObject, float> removePreviouslyRemovedGameObjects()
    {
        return _removed;
    }

    public void AddGameObjectToLaterDeletion(GameObject gameObject, float time)
    {
        _toRemove[gameObject] = time;
    }

    /// <summary>
    /// How long the local player must still wait before pinging again.
    /// </summary>
    public float __n1623c35981dbff9524fbf308()
    {
        return _delayToRemove;
    }

    public void AddNewComponent(GameObject ping, float time)
    {
        _pingTimes[ping] = time;
    }

    public void AddTeamReference(GameObject ping, int teamId)
    {
        _pingTeams[ping] = teamId;
    }

    public Dictionary<GameObject, float> TimeData()
    {
        return _pingTimes;
    }

    public Dictionary<GameObject, int> TeamIdData()
    {
        return _pingTeams;
    }

    public void RemoveReferenceData(GameObject ping)
    {
        _pingTimes.Remove(ping);
    }

    public void RemoveTeamReferenceData(GameObject ping)
    {
        _pingTeams.Remove(ping);
    }
}
