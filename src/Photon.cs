/*
 * Holds network-facing pieces: a handler that registers kill bonuses when player entities are
 * built, a receiver that turns Photon event code 3 into a KeyedBlob notification, a cube face
 * helper, a typed value wrapping a MethodBase, a command that pushes leader and score data to a
 * HUD, and two binary payloads. ApplyDamageCommand reads a TwoDictionaryData handed to Inject.
 * Each payload's Deserialize reads fields in exactly the order its Serialize writes them, so both
 * ends must agree on that layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ExitGames.Client.Photon;
using Svelto.Command;
using Svelto.Context;
using Svelto.IoC;

/// <summary>
/// The listener's lifetime follows the framework: it subscribes once dependencies are injected and
/// unsubscribes on framework destruction, so notifications arrive only between those calls.
/// </summary>
internal sealed class KillBonusHandler : ComponentBase2, IWaitForFrameworkDestruction
{
    [Inject] public ButtonService notifier
    {
        private get { return _notifier; }
        set { _notifier = value; }
    }

    [Inject] public TargetAssignments players
    {
        private get { return _players; }
        set { _players = value; }
    }

    [Inject] public INetworkEventHandler eventSender
    {
        private get { return _eventSender; }
        set { _eventSender = value; }
    }

    [Inject] public ICommandFactory factory
    {
        private get { return _factory; }
        set { _factory = value; }
    }

    public void OnDependenciesInjected()
    {
        notifier.RegisterListener(OnEntityViewBuiltNotification);
    }

    public void OnFrameworkDestroyed()
    {
        notifier.UnregisterListener(OnEntityViewBuiltNotification);
    }

    void OnEntityViewBuiltNotification(int id, int playerEntityID)
    {
        // Only built entities whose id is a player slot get a kill bonus.
        if (players.IsPlayerSlot(id))
            RegisterForKillNotification(playerEntityID);
    }

    void RegisterForKillNotification(int playerEntityID)
    {
        // The local spawn slot is registered before the network request is sent, both for the same
        // player entity id.
        factory.Build<RegisterSpawnSlotCommand>(new object[]
        {
            new SpawnSlot(playerEntityID, players.GetPlayerSlot(), 1u, ModifierType.KillBonus)
        }).Execute();

        eventSender.Handle(NetworkEvents.NetworkEvent.KillBonusRequest,
            (SerializableData) new PlayerIdMessage(playerEntityID));
    }

    ButtonService _notifier;
    TargetAssignments _players;
    INetworkEventHandler _eventSender;
    ICommandFactory _factory;
}

internal sealed class ProtoniumEventReceiver : EventHandlerBase<KeyedBlob>, IDataContainer<KeyedBlob>,
    ICallbackListener<KeyedBlob>, IPhotonEventListener, IEntityView
{
    public override int GetEventCode()
    {
        return 3;
    }

    protected override void HandleEvent(EventData eventData)
    {
        // Parameters are read by fixed keys and cast directly, so a missing key or a wrong type
        // throws instead of notifying.
        var channel = (string) eventData.Parameters[2];
        var badge = (byte[]) eventData.Parameters[4];
        var username = (string) eventData.Parameters[6];

        var hr = new KeyedBlob(channel, badge, username);
        Notify(hr);
    }
}

internal static class CubeFaceExtensions2
{
    public static int GetSix()
    {
        return 6;
    }

    public static int GetSeven()
    {
        return 7;
    }

    /// <summary>
    /// Each face maps to its opposite on the same axis; any other value, including Other, yields
    /// Other.
    /// </summary>
    public static CubeFace Opposite(this CubeFace self)
    {
        switch (self)
        {
            case CubeFace.Up: return CubeFace.Down;
            case CubeFace.Down: return CubeFace.Up;
            case CubeFace.Front: return CubeFace.Back;
            case CubeFace.Back: return CubeFace.Front;
            case CubeFace.Right: return CubeFace.Left;
            case CubeFace.Left: return CubeFace.Right;
            default: return CubeFace.Other;
        }
    }
}

internal sealed class MethodBaseReference : TypedValue
{
    public MethodBase GetMethod()
    {
        return method;
    }

    public void SetMethod(MethodBase info)
    {
        method = info;
    }

    public IntPtr GetFunctionPointer()
    {
        return GetMethod().MethodHandle.GetFunctionPointer();
    }

    public override object GetValue2()
    {
        return GetMethod();
    }

    public override void SetValue2(object o)
    {
        SetMethod((MethodBase) o);
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.MethodBase;
    }

    /// <summary>
    /// The value type is copied before the kind check, so a blueprint of another kind throws
    /// ArgumentOutOfRangeException after this object's value type has already changed.
    /// </summary>
    public override TypedValue ConvertFrom(TypedValue blueprint)
    {
        SetValueType(blueprint.GetValueType());

        ValueKind kind = blueprint.GetTypeCode();
        if (kind == ValueKind.MethodBase)
            SetMethod(((MethodBaseReference) blueprint).GetMethod());
        else
            throw new ArgumentOutOfRangeException();

        return this;
    }

    /// <summary>
    /// The clone shares the same MethodBase object and value type; only the wrapper is new.
    /// </summary>
    public override TypedValue Clone()
    {
        var clonedLook = new MethodBaseReference();

        clonedLook.SetMethod(method);

        clonedLook.SetValueType(GetValueType());

        return clonedLook;
    }

    MethodBase method;
}

internal sealed class ApplyDamageCommand : ICommand, IInjectableCommand
{
    [Inject] internal PitModeHudPresenter Database
    {
        get { return _database; }
        set { _database = value; }
    }

    [Inject] internal PitLeaderService Pool
    {
        private get { return _pool; }
        set { _pool = value; }
    }

    public ICommand Inject(object data)
    {
        // A payload of any other type leaves _data null, so Execute needs a TwoDictionaryData
        // injected first.
        _data = data as TwoDictionaryData;

        return this;
    }

    public void Execute()
    {
        // A negative revision skips the leader update, but scores are still synced and passed that
        // revision.
        if (_data.GetRevision() >= 0)
            Pool.SetLeader(_data.GetRevision());

        Database.SyncMachineScores(_data.GetPrimaryValues(), _data.GetSecondaryValues(), _data.GetRevision());
    }

    TwoDictionaryData _data;
    PitModeHudPresenter _database;
    PitLeaderService _pool;
}

internal sealed class NestedDictionaryData : SerializableData
{
    Dictionary<int, Dictionary<uint, uint>> _weaponClasses;

    public NestedDictionaryData(Dictionary<int, Dictionary<uint, uint>> weaponClasses)
    {
        SetData(weaponClasses);
    }

    public NestedDictionaryData(byte[] data) : base(data)
    {
    }

    public Dictionary<int, Dictionary<uint, uint>> GetData()
    {
        return _weaponClasses;
    }

    void SetData(Dictionary<int, Dictionary<uint, uint>> weaponClasses)
    {
        _weaponClasses = weaponClasses;
    }

    /// <summary>
    /// Layout: one byte outer count, then per entry a byte key, an Int32 inner count and each pair
    /// as two UInt32 values; one player with one pair is 14 bytes. Convert.ToByte throws
    /// OverflowException for counts or keys outside 0–255.
    /// </summary>
    public override byte[] Serialize()
    {
        using (var memoryStream = new MemoryStream())
        using (var writer = new BinaryWriter(memoryStream))
        {
            writer.Write(Convert.ToByte(GetData().Count));

            foreach (var playerEntityIdDictPair in GetData())
            {
                writer.Write(Convert.ToByte(playerEntityIdDictPair.Key));
                writer.Write(playerEntityIdDictPair.Value.Keys.Count);

                foreach (var levelIdLootCrateIdPair in playerEntityIdDictPair.Value)
                {
                    writer.Write(levelIdLootCrateIdPair.Key);
                    writer.Write(levelIdLootCrateIdPair.Value);
                }
            }

            var serializedData = memoryStream.ToArray();
            return serializedData;
        }
    }

    public override void Deserialize(byte[] data)
    {
        // The dictionary is replaced before reading, so earlier data is dropped; a duplicate key
        // in the stream makes Add throw.
        SetData(new Dictionary<int, Dictionary<uint, uint>>());

        using (var memoryStream = new MemoryStream(data))
        using (var reader = new BinaryReader(memoryStream))
        {
            var playerListCount = Convert.ToInt32(reader.ReadByte());

            for (var i = 0; i < playerListCount; i++)
            {
                var playerEntityId = Convert.ToInt32(reader.ReadByte());

                var weaponClass = new Dictionary<uint, uint>();

                GetData().Add(playerEntityId, weaponClass);

                var weaponClassCount = reader.ReadInt32();

                for (var j = 0; j < weaponClassCount; j++)
                {
                    uint buggyLevel = reader.ReadUInt32();
                    uint buggyId = reader.ReadUInt32();

                    weaponClass.Add(buggyLevel, buggyId);
                }
            }
        }
    }
}

internal sealed class TwoDictionaryData : SerializableData
{
    Dictionary<int, uint> _primaryValues;
    Dictionary<int, uint> _secondaryValues;
    int _revision;

    /// <summary>
    /// Arguments arrive secondary first, primary second; Serialize needs every primary key to be
    /// present in the secondary map.
    /// </summary>
    public TwoDictionaryData(Dictionary<int, uint> secondaryValues, Dictionary<int, uint> primaryValues,
        int revision)
    {
        SetSecondaryValues(secondaryValues);
        SetPrimaryValues(primaryValues);
        SetRevision(revision);
    }

    public TwoDictionaryData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (var memoryStream = new MemoryStream())
        using (var writer = new BinaryWriter(memoryStream))
        {
            // Byte casts truncate rather than throw, so the count and keys round-trip only within
            // 0–255. Each entry writes key, primary, secondary, and the revision comes last: one
            // entry makes 1 + 9 + 4 = 14 bytes.
            writer.Write((byte) GetPrimaryValues().Count);

            foreach (var pair in GetPrimaryValues())
            {
                writer.Write((byte) pair.Key);
                writer.Write(pair.Value);
                writer.Write(GetSecondaryValues()[pair.Key]);
            }

            writer.Write(GetRevision());

            var serializedData = memoryStream.ToArray();
            return serializedData;
        }
    }

    public override void Deserialize(byte[] data)
    {
        SetPrimaryValues(new Dictionary<int, uint>());
        SetSecondaryValues(new Dictionary<int, uint>());

        using (var memoryStream = new MemoryStream(data))
        using (var reader = new BinaryReader(memoryStream))
        {
            // Reads mirror Serialize's order; both maps are replaced first and end up with
            // identical key sets.
            int count = reader.ReadByte();

            for (var i = 0; i < count; ++i)
            {
                int key = reader.ReadByte();
                uint primaryValue = reader.ReadUInt32();
                uint secondaryValue = reader.ReadUInt32();

                GetPrimaryValues().Add(key, primaryValue);
                GetSecondaryValues().Add(key, secondaryValue);
            }

            SetRevision(reader.ReadInt32());
        }
    }

    public Dictionary<int, uint> GetPrimaryValues()
    {
        return _primaryValues;
    }

    void SetPrimaryValues(Dictionary<int, uint> values)
    {
        _primaryValues = values;
    }

    public Dictionary<int, uint> GetSecondaryValues()
    {
        return _secondaryValues;
    }

    void SetSecondaryValues(Dictionary<int, uint> values)
    {
        _secondaryValues = values;
    }

    public int GetRevision()
    {
        return _revision;
    }

    void SetRevision(int revision)
    {
        _revision = revision;
    }
}
