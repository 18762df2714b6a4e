/*
 * A machine that joined the battle or changed state, as the battle's events announce it: the
 * player it belongs to, the player's name and team, whether it is on the local player's team,
 * and the machine itself.
 */
using UnityEngine;

internal sealed class CubeViewInfo
{
    public readonly int playerId;
    public readonly string playerName;
    public readonly int team;
    public readonly bool isMyTeam;
    public readonly WeaponTargetingData machine;

    public CubeViewInfo(int playerId, string playerName, int team, bool isMyTeam, WeaponTargetingData machine)
    {
        this.playerId = playerId;
        this.playerName = playerName;
        this.team = team;
        this.isMyTeam = isMyTeam;
        this.machine = machine;
    }

    public int PlayerId
    {
        get { return playerId; }
    }

    public int targetId
    {
        get { return playerId; }
    }

    public int ownerId
    {
        get { return playerId; }
    }

    public string PlayerName
    {
        get { return playerName; }
    }

    public bool IsMyTeam
    {
        get { return isMyTeam; }
    }

    public WeaponTargetingData Machine
    {
        get { return machine; }
    }

    public WeaponTargetingData IdSpawner
    {
        get { return machine; }
    }

    public WeaponTargetingData playerState
    {
        get { return machine; }
    }

    /// <summary>
    /// The machine's main body.
    /// </summary>
    public BodyPart cubeView
    {
        get { return machine.bodyParts[0]; }
    }

    public GameObject view
    {
        get { return machine.weaponObject; }
    }
}
