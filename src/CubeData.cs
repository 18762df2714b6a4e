/*
 * The live state of one cube of a robot: its object's CubeInstance, its place in the connection
 * graph (CubeConnection), the data of its type (PersistentCubeData), its grid cell and rotation,
 * the further cells it covers, and what battles change on it: health, bonus health, pending
 * damage, healing and a few counters. The code names several of these under more than one name;
 * those names read and write the same value.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class CubeData
{
    readonly CubeInstance instance;
    readonly CubeConnection connection;
    readonly PersistentCubeData persistentData;

    public Byte3 gridPosition;
    public int rotationIndex;
    public List<Byte3> occupiedCells = new List<Byte3>();

    public int health;
    public int maxHealth;
    public int bonusHealth;
    public int pendingDamage;
    public int pendingHealing;
    public int healAmount;
    public int lastHealReceived;
    public int Dmg_lastHitRecieved;
    public int lostHealth;
    public int hitCount;
    public int count;
    public int markerCount;
    public int electroplateLevel;
    public uint power;
    public uint maxPower;
    public bool isJoined;
    public Color color = Color.white;

    public CubeData(CubeInstance instance, CubeConnection connection, PersistentCubeData persistentData, Byte3 gridPosition, int rotationIndex)
    {
        this.instance = instance;
        this.connection = connection;
        this.persistentData = persistentData;
        this.gridPosition = gridPosition;
        this.rotationIndex = rotationIndex;
        if (persistentData != null)
        {
            maxHealth = health = persistentData.health;
        }
    }

    public Byte3 GridPosition
    {
        get { return gridPosition; }
        set { gridPosition = value; }
    }

    public Byte3 gridLocation
    {
        get { return gridPosition; }
    }

    public Byte3 position
    {
        get { return gridPosition; }
    }

    public Byte3 Position
    {
        get { return gridPosition; }
    }

    public Byte3 instanceId
    {
        get { return gridPosition; }
    }

    public Byte3 cubeId
    {
        get { return gridPosition; }
    }

    public List<Byte3> OccupiedCells
    {
        get { return occupiedCells; }
    }

    public int RotationIndex
    {
        get { return rotationIndex; }
    }

    public int Orientation
    {
        get { return rotationIndex; }
    }

    public int Health
    {
        get { return health; }
        set { health = value; }
    }

    public int currentHealth
    {
        get { return health; }
    }

    public int HPremaining
    {
        get { return health; }
        set { health = value; }
    }

    public int MaxHealth
    {
        get { return maxHealth; }
    }

    public int totalHealth
    {
        get { return maxHealth; }
    }

    public int HPCur
    {
        get { return maxHealth; }
    }

    public int maxLives
    {
        get { return maxHealth; }
    }

    public int BonusHealth
    {
        get { return bonusHealth; }
    }

    public int PendingDamage
    {
        get { return pendingDamage; }
        set { pendingDamage = value; }
    }

    /// <summary>
    /// The health the cube lost to the hits confirmed since its loss was last shown.
    /// </summary>
    public int LostHealth
    {
        get { return lostHealth; }
        set { lostHealth = value; }
    }

    public int damage
    {
        get { return lostHealth; }
        set { lostHealth = value; }
    }

    public int lastDamage
    {
        get { return lostHealth; }
        set { lostHealth = value; }
    }

    /// <summary>
    /// The health the last heal gave the cube (all of it when the heal brought it back).
    /// </summary>
    public int Dmg_lastHitDone
    {
        get { return healAmount; }
        set { healAmount = value; }
    }

    public int healing
    {
        get { return healAmount; }
        set { healAmount = value; }
    }

    public int MarkerCount
    {
        get { return markerCount; }
    }

    public int ElectroplateLevel
    {
        get { return electroplateLevel; }
    }

    public bool IsDestroyed()
    {
        return health <= 0;
    }

    public bool isDetached()
    {
        return connection.isDetached;
    }

    public CubeInstance GetMachine()
    {
        return instance;
    }

    public CubeConnection GetConnection()
    {
        return connection;
    }

    public CubeConnection CubeConnections()
    {
        return connection;
    }

    public CubeConnection GetConnectionPointsStructure()
    {
        return connection;
    }

    public PersistentCubeData GetPersistentData()
    {
        return persistentData;
    }

    public PersistentCubeData PersistentData()
    {
        return persistentData;
    }

    public PersistentCubeData GetCubeInfo()
    {
        return persistentData;
    }

    public PersistentCubeData GetCubeType()
    {
        return persistentData;
    }

    public PersistentCubeData GetInfo()
    {
        return persistentData;
    }

    public PersistentCubeData GetReference()
    {
        return persistentData;
    }

    public PersistentCubeData GetTypeData()
    {
        return persistentData;
    }

    public PersistentCubeData CubeType()
    {
        return persistentData;
    }

    public PersistentCubeData BalanceSO()
    {
        return persistentData;
    }
}
