/*
 * Builds machine objects for a list of saved robots, one per coroutine step. It keeps them indexed
 * by display name and in a list, and tells listeners after each machine and once at the end.
 * BuildMachine chooses a static or full build depending on whether the name matches the local
 * PlayerIO user ID, then wires body part, model and button data into a WeaponTargetingData. For
 * other players it also adds a WeaponRaycast and starts SetupWeapons, and every loaded machine is
 * left inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Simulation;
using Svelto.DataStructures;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;

#pragma warning disable

#pragma warning restore
internal sealed partial class MachineStore : Svelto.Context.IWaitForFrameworkInitialization
{
    /// <summary>
    /// Filled by LoadPlayerMachine and keyed by display name; GetByName reads it.
    /// </summary>
    Dictionary<string, WeaponTargetingData> playerBotHolders =
        new Dictionary<string, WeaponTargetingData>();
    Dictionary<string, WeaponTargetingData> botBotHolders =
        new Dictionary<string, WeaponTargetingData>();
    /// <summary>
    /// Every loaded holder in load order; GetById scans it linearly.
    /// </summary>
    List<WeaponTargetingData> allBotHolders = new List<WeaponTargetingData>();

    /// <summary>
    /// Both start as empty delegates, so Invoke never meets null, even after every listener has
    /// been removed.
    /// </summary>
    Action _onCompleted = delegate { };
    Action _onItemLoaded = delegate { };

    /// <summary>
    /// Synchronized locks on this instance, so adding and removing listeners from several threads
    /// does not lose updates.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCompletedListener(Action listener)
    {
        this._onCompleted += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCompletedListener(Action listener)
    {
        this._onCompleted -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddItemListener(Action listener)
    {
        this._onItemLoaded += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveItemListener(Action listener)
    {
        this._onItemLoaded -= listener;
    }

    [Inject]
    public IServiceRequestFactory RequestFactory { protected get; set; }
    [Inject]
    public MachineSpawner MachineFactory { protected get; set; }
    [Inject]
    public ModelRepository VisualBinder { protected get; set; }
    [Inject]
    public IMonoBehaviourFactory BehaviourFactory { protected get; set; }
    [Inject]
    public VisibleOnScreenManager VisibilityManager { protected get; set; }

    public WeaponTargetingData GetByName(string name)
    {
        // Throws KeyNotFoundException for an unknown name, unlike FindSecondaryByName, which
        // returns null.
        return playerBotHolders[name];
    }

    public WeaponTargetingData FindSecondaryByName(string name)
    {
        if (botBotHolders.ContainsKey(name) == false)
            return null;
        return botBotHolders[name];
    }

    /// <summary>
    /// Returns the first holder whose lockedIndex equals id, or null if none does.
    /// </summary>
    public WeaponTargetingData GetById(int id)
    {
        for (var index = 0; index < allBotHolders.Count; index++)
        {
            if (allBotHolders[index].lockedIndex == id)
                return allBotHolders[index];
        }
        return null;
    }

    public void OnFrameworkInitialized()
    {
        // The match's robots are asked for first: in a multiplayer battle the game's services put
        // every player's robot in the match.
        RequestFactory.Create<InventoryRequest>().SetAnswer(new ServiceAnswer<ReadOnlyDictionary<string, RobotSaveData>>(
            robots => TaskRunner.Instance.Run(LoadMachinesToUseInGameAndPreview(), true))).Execute();
    }

    IEnumerator LoadMachinesToUseInGameAndPreview()
    {
        // With an empty list, _onCompleted fires on the first step and no item notifications are
        // sent.
        List<RobotSaveData> multiplayerBotWrappers = GameTime.GetRobots();

        for (int index = 0; index < multiplayerBotWrappers.Count; index++)
        {
            RobotSaveData botData = multiplayerBotWrappers[index];
            this.LoadPlayerMachine(botData);

            this._onItemLoaded.Invoke();
            // Yielding after each machine gives one build per step, with _onItemLoaded fired
            // before the pause.
            yield return null;
        }
        this._onCompleted.Invoke();
    }

    void LoadPlayerMachine(RobotSaveData saveData)
    {
        // The display name is both the dictionary key and the value BuildMachine compares with the
        // PlayerIO user ID.
        string playerName = saveData.GetDisplayName();
        Utility.Console.Log("Loading bot for playerName / key " + playerName);

        WeaponTargetingData machineHolders = new WeaponTargetingData();
        machineHolders.machineModel = new MachineModel(saveData.ImageData);
        BuildMachine(playerName, machineHolders, true);

        // weaponObject was set inside BuildMachine, so this call must come after it.
        machineHolders.weaponObject.SetActive(false);
        // Add throws ArgumentException on a repeated display name, and allBotHolders is appended
        // only after Add succeeds.
        playerBotHolders.Add(playerName, machineHolders);
        this.allBotHolders.Add(machineHolders);
    }

    void BuildMachine(string playerName, WeaponTargetingData machineHolders, bool previewMode)
    {
        CubeGraphWalker graphWalker = null;
        BodyPart bodyPart = null;

        // A fresh list whose element 0 is the body part from the build; the raycaster below
        // depends on that position.
        machineHolders.bodyParts = new List<BodyPart>();

        // Only an exact match of the name against the PlayerIO user ID takes the local path.
        bool isLocalPlayer =
            playerName == PlayerIOSession.GetInstance().GetUserId();

        // Other players' machines get BuildPlayerTankStatic, which takes no previewMode; only the
        // local machine passes previewMode on.
        if (isLocalPlayer == false)
        {
            this.MachineFactory.BuildPlayerTankStatic(ref machineHolders, Vector3.zero, Quaternion.identity,
                out graphWalker, out bodyPart);
        }
        else
        {
            this.MachineFactory.BuildPlayerTank(ref machineHolders, Vector3.zero, Quaternion.identity,
                previewMode, out graphWalker, out bodyPart);
        }

        machineHolders.bodyParts.Add(bodyPart);

        machineHolders.weaponObject = bodyPart.machineObject;
        machineHolders.aimController = graphWalker.model;
        machineHolders.remoteStates = this.VisualBinder.GetWeaponStats(machineHolders.machineModel);

        // Runs after the ref build call, so the pivot and transforms read from machineHolders
        // reflect anything that call stored.
        AssignButtons(machineHolders.aimPivot, machineHolders.muzzleTransforms);

        if (isLocalPlayer == false)
        {
            // Only other players' machines get a WeaponRaycast, on the transform of
            // bodyParts[0].rigidbody, with hitSomething set to true. The local machine's raycaster
            // is the PlayerWeaponRaycast MachineSetup put on its weapon object.
            machineHolders.raycaster =
                AddRaycast(machineHolders.bodyParts[0].rigidbody.transform);
            machineHolders.raycaster.hitSomething = true;

            TaskRunner.Instance.Run(SetupWeapons(machineHolders.bodyParts), true);
        }
        else
        {
            machineHolders.raycaster = machineHolders.weaponObject.GetComponent<WeaponRaycast>();
        }
    }

    WeaponRaycast AddRaycast(Transform target)
    {
        // AddComponent adds a new component on every call, so calling this twice on one object
        // gives two raycasters.
        return target.gameObject.AddComponent<WeaponRaycast>();
    }

    void AssignButtons(Transform pivot, FasterList<Transform> transforms)
    {
        // A new AutomaticButtonAssignment is made for each machine and is not kept.
        var buttonAssignment = new AutomaticButtonAssignment();
        buttonAssignment.PopulateCubeControls(pivot,
            transforms);
    }
}
