/*
 * Registers a spawned player with the injected lookup services when executed. Execute derives a
 * weapon index from the player id and stores it in the targeting data. It registers the weapon
 * object and its parts under that index. It then records the player's name, count, team and
 * visibility under the player id, highlights and activates the weapon object, and raises a status
 * change carrying a CubeViewInfo. The injected services must be set before Execute.
 */
using System.Collections.Generic;
using UnityEngine;
using Svelto.Command;
using Svelto.IoC;

internal sealed class SpawnPlayerCommand : ICommand
{
    private int _playerId;
    private int _teamId;
    private string _playerName;
    private WeaponTargetingData _targetingData;

    [Inject]
    public TargetIndexTable PlayerState { private get; set; }

    [Inject]
    public TargetTransformRegistry StatModifiers { private get; set; }

    [Inject]
    public HealthService Health { private get; set; }

    [Inject]
    public ActionBridge NameTags { private get; set; }

    [Inject]
    public ITargetRegistry Visibility { private get; set; }

    [Inject]
    public TargetRegistry SpawnPoints { private get; set; }

    [Inject]
    public BodyLookup WeaponLoadout { private get; set; }

    [Inject]
    public AmmoService Inventory { private get; set; }

    [Inject]
    public WeaponRaycastContainer WeaponRaycasts { private get; set; }

    [Inject]
    public TargetObjectProvider ViewAttach { private get; set; }

    [Inject]
    public TargetAssignments Teams { private get; set; }

    [Inject]
    public CameraProbe Projectiles { private get; set; }

    [Inject]
    public ModelRepository WeaponData { private get; set; }

    [Inject]
    public EventBus CommandQueue { private get; set; }

    [Inject]
    public KeyedFlagRegistry PlayerNames { private get; set; }

    public SpawnPlayerCommand(
        int playerId,
        int teamId,
        string playerName,
        WeaponTargetingData targetingData)
    {
        this._playerId = playerId;
        this._teamId = teamId;
        this._playerName = playerName;
        this._targetingData = targetingData;
    }

    public void Execute()
    {
        this._SpawnPlayer();
    }

    private void _SpawnPlayer()
    {
        // The weapon index is the player id offset by 10, so player 3 gets weapon index 13.
        int weaponIndex = this._playerId + 10;
        this._targetingData.lockedIndex = weaponIndex;
        // _RegisterWeapon runs first, so PlayerState.Register for this player precedes the
        // SetExtra call below.
        this._RegisterWeapon(weaponIndex);
        this.PlayerState.SetExtra(TargetType.Player, this._playerId, weaponIndex);
        this.PlayerNames.Register(this._playerId, this._playerName);
        this.NameTags.SetName(this._playerId, this._playerName);
        this.Health.AddCount(this._playerId, 0);
        this.Teams.AddTarget(TargetType.Player, this._playerId, this._teamId);
        this.Visibility.Register(TargetType.Player, this._playerId);
        // The highlight is applied before the weapon object is activated.
        MaterialTinting.ApplyHighlight(true, this._targetingData.weaponObject);
        this._targetingData.weaponObject.SetActive(true);
        CubeViewInfo viewInfo = new CubeViewInfo(this._playerId, this._playerName, this._teamId, false, this._targetingData);
        this.CommandQueue.RaiseStatusChanged(viewInfo);
    }

    private void _RegisterWeapon(int weaponIndex)
    {
        // Weapon stats are looked up by the targeting data's machine model and registered with
        // Inventory under the weapon index.
        Dictionary<uint, WeaponStats> weaponStats = this.WeaponData.GetWeaponStats(this._targetingData.machineModel);
        this.PlayerState.Register(TargetType.Player, this._playerId, weaponIndex);
        // GetComponent returns null when no WeaponRaycast is attached, and that null is what gets
        // registered.
        WeaponRaycast weaponRaycast = this._targetingData.weaponObject.GetComponent<WeaponRaycast>();
        this.Inventory.RegisterWeapons(weaponIndex, weaponStats);
        this.WeaponRaycasts.RegisterWeaponRaycast(weaponIndex, weaponRaycast);
        this.ViewAttach.Register(TargetType.Player, weaponIndex, this._targetingData.weaponObject);
        // Requires at least one body part; only the first one's body is registered.
        this.WeaponLoadout.Register(TargetType.Player, weaponIndex, this._targetingData.bodyParts[0].body);
        this.SpawnPoints.Register(TargetType.Player, weaponIndex, this._targetingData.aimController);
        this.Projectiles.Register(TargetType.Player, weaponIndex, this._targetingData.targetSelector);
        this.StatModifiers.Register(TargetType.Player, weaponIndex, this._targetingData.aimPivot);
    }
}
