/*
 * Removes a departed player from the client. Inject takes an IntPayload with the player id, and
 * Execute removes that id from every registry: first each child target listed under it, then the
 * player entry itself, and last its scene object. The order matters because the name and the child
 * list are read from registries that are emptied later in the same pass.
 */
using System;
using Fabric;
using Svelto.Command;

internal sealed class PlayerDespawnCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
    [Svelto.IoC.Inject]
    public TargetIndexTable UnitRegistry { private get; set; }
    [Svelto.IoC.Inject]
    public TargetTransformRegistry WeaponSlots { private get; set; }
    [Svelto.IoC.Inject]
    public HealthService PlayerStateStore { private get; set; }
    [Svelto.IoC.Inject]
    public ActionBridge NameProvider { private get; set; }
    [Svelto.IoC.Inject]
    public ITargetRegistry SpawnState { private get; set; }
    [Svelto.IoC.Inject]
    public TargetRegistry ProgressTracker { private get; set; }
    [Svelto.IoC.Inject]
    public TargetObjectProvider CombatState { private get; set; }
    [Svelto.IoC.Inject]
    public BodyLookup ResourceSlots { private get; set; }
    [Svelto.IoC.Inject]
    public AmmoService RaycastLinks { private get; set; }
    [Svelto.IoC.Inject]
    public WeaponRaycastContainer WeaponRaycasts { private get; set; }
    [Svelto.IoC.Inject]
    public TargetAssignments PlayerCatalog { private get; set; }
    [Svelto.IoC.Inject]
    public CameraProbe SpawnRoster { private get; set; }
    [Svelto.IoC.Inject]
    public MachineUpdaterRegistry SpawnIndex { private get; set; }
    [Svelto.IoC.Inject]
    public ReplayBuffers ItemCleaner { private get; set; }
    [Svelto.IoC.Inject]
    public EventBus NameBinder { private get; set; }
    [Svelto.IoC.Inject]
    public KeyedFlagRegistry LabelSetter { private get; set; }
    IntPayload _data; // Data

    /// <summary>
    /// Must run before Execute; the as cast leaves _data null for any payload that isn't an
    /// IntPayload.
    /// </summary>
    public ICommand Inject(object data)
    {
        _data = data as IntPayload;
        return this;
    }

    public void Execute()
    {
        Remove(_data.Value); // remove the player
    }

    private void Remove(int playerId)
    {
        // Read first because NameProvider.RemoveLabel below drops the label that RaiseRecordAdded
        // and LabelSetter.Unregister still need.
        string playerName = NameProvider.GetLabel(playerId);

        NameBinder.RaiseRecordAdded(playerId, playerName);

        // Children are fetched and cleared before UnitRegistry.Unregister removes the player,
        // since that registry is the source of the list.
        System.Collections.Generic.IList<int> children = UnitRegistry.GetChildren(TargetType.Player, playerId);

        foreach (int child in children)
        {
            RemoveInactivePlayer(child);
        }

        UnitRegistry.Unregister(TargetType.Player, playerId);

        ItemCleaner.RemoveTimeline(playerId);

        LabelSetter.Unregister(playerId, playerName);

        PlayerCatalog.RemoveTarget(TargetType.Player, playerId);

        SpawnState.TakeOutOfPlay(TargetType.Player, playerId);

        NameProvider.RemoveLabel(playerId);

        PlayerStateStore.RemoveCount(playerId);

        SpawnIndex.RemoveUpdater(playerId);

        // The scene object is looked up by name, so player 7 matches Player-7; when no such object
        // exists, only the registries are cleared.
        UnityEngine.GameObject playerObject = UnityEngine.GameObject.Find("Player-" + playerId);

        if (playerObject != null)
        {
            // Unity destroys the object at the end of the current frame, not immediately.
            UnityEngine.Object.Destroy(playerObject);
        }

        Utility.Console.Log(" Removing " + playerId);
    }
    
    private void RemoveInactivePlayer(int id)
    {
        CombatState.RemoveTarget(TargetType.Player, id);
        ProgressTracker.Unregister(TargetType.Player, id);
        ResourceSlots.RemoveBody(TargetType.Player, id);
        SpawnRoster.RemoveGrid(TargetType.Player, id);

        WeaponSlots.Unregister(TargetType.Player, id);
        RaycastLinks.RemoveWeapons(id);
        WeaponRaycasts.UnregisterWeaponRaycast(id);

        ItemCleaner.RemoveCubeList(id);
    }
}
