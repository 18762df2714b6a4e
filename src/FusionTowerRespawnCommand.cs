/*
 * Respawns one fusion tower identified by a grid position. It moves the tower's target assignment,
 * updates its team on the minimap, highlight, effect and cube colours, raises a change event, and
 * rebuilds the tower's cubes in a coroutine. Inject must run before Execute, because every step
 * reads the position it stores. Steps that look up the tower's scene object turn position X into a
 * tower index through GetExtra, so they all resolve the same object. The cube rebuild goes to
 * TaskRunner, waits two yields, and ends by checking each cube's health.
 */
using System.Collections;
using System.Collections.Generic;
using Svelto.Command;
using Svelto.IoC;
using UnityEngine;

internal sealed class FusionTowerRespawnCommand : ICommand, IInjectableCommand
{
    /// <summary>
    /// Set by Inject. X is the tower id used throughout, and Y is the value passed to MoveTarget
    /// and IsPlayerAt.
    /// </summary>
    private GridPosition _position;
    private TargetIndexTable _targetIndexTable;
    private MachineCubeSystem _machineCubeSystem;
    private HealingDistributor _healingDistributor;
    private TargetObjectProvider _targetObjectProvider;
    private TargetAssignments _targetAssignments;
    private EventBus _eventBus;
    private MinimapPresenter _minimapPresenter;
    private CameraProbe _cameraProbe;

    /// <summary>
    /// Dependencies arrive through these injected setters. The getters are private, so only this
    /// command reads them.
    /// </summary>
    [Inject]
    public TargetIndexTable TowerIdResolver
    {
        private get
        {
            return _targetIndexTable;
        }
        set
        {
            _targetIndexTable = value;
        }
    }

    [Inject]
    public MachineCubeSystem ChunkLoader
    {
        private get
        {
            return _machineCubeSystem;
        }
        set
        {
            _machineCubeSystem = value;
        }
    }

    [Inject]
    public HealingDistributor ChunkIndex
    {
        private get
        {
            return _healingDistributor;
        }
        set
        {
            _healingDistributor = value;
        }
    }

    [Inject]
    public TargetObjectProvider TowerViewProvider
    {
        private get
        {
            return _targetObjectProvider;
        }
        set
        {
            _targetObjectProvider = value;
        }
    }

    [Inject]
    public TargetAssignments TowerStateStore
    {
        private get
        {
            return _targetAssignments;
        }
        set
        {
            _targetAssignments = value;
        }
    }

    [Inject]
    public EventBus TowerEventBus
    {
        private get
        {
            return _eventBus;
        }
        set
        {
            _eventBus = value;
        }
    }

    [Inject]
    public MinimapPresenter TowerOwnershipSetter
    {
        private get
        {
            return _minimapPresenter;
        }
        set
        {
            _minimapPresenter = value;
        }
    }

    [Inject]
    public CameraProbe TowerChunkProvider
    {
        private get
        {
            return _cameraProbe;
        }
        set
        {
            _cameraProbe = value;
        }
    }

    /// <summary>
    /// Returns itself so the caller can go on to Execute. A registerData that is not a GridPosition
    /// leaves _position null, and Execute then throws on its first GetPositionX call.
    /// </summary>
    public ICommand Inject(object registerData)
    {
        _position = registerData as GridPosition;
        return this;
    }

    public void Execute()
    {
        Utility.Console.Log(StringResolver.ResolveString(85244893) + _position.GetPositionX() + StringResolver.ResolveString(85244870) + _position.GetPositionY());
        // The assignment moves first, so the IsSameSlotAsPlayer queries in the highlight and
        // effect steps read the moved state.
        MoveTowerTarget();
        // The coroutine yields twice before touching cubes, so the highlight, effect and event
        // steps below do not wait for the rebuild.
        TaskRunner.Instance.Run(RebuildTowerCubes(), true);
        UpdateTowerHighlight();
        UpdateTowerEffect();
        RaiseTowerChanged();
    }

    private void UpdateTowerHighlight()
    {
        bool isPlayerTeam = TowerStateStore.IsSameSlotAsPlayer(TargetType.FusionTower, _position.GetPositionX());
        UpdateMinimapTeam(isPlayerTeam);
        int towerIndex = TowerIdResolver.GetExtra(TargetType.FusionTower, _position.GetPositionX());
        GameObject tower = TowerViewProvider.GetTargetObject(TargetType.FusionTower, towerIndex);
        // The flag is inverted: the highlight goes on only when the tower is not on the player's
        // team.
        MaterialTinting.ApplyHighlight(!isPlayerTeam, tower);
    }

    private void MoveTowerTarget()
    {
        TowerStateStore.MoveTarget(TargetType.FusionTower, _position.GetPositionX(), _position.GetPositionY());
    }

    private void RaiseTowerChanged()
    {
        bool isPlayer = TowerStateStore.IsPlayerAt(_position.GetPositionY());
        // The event carries X, Y, the player flag and the tower type, with its last two fields
        // left null, and goes out as a block removal.
        TargetInfo info = new TargetInfo(_position.GetPositionX(), _position.GetPositionY(), isPlayer, TargetType.FusionTower, null, null);
        TowerEventBus.RaiseBlockRemoved(info);
    }

    private void UpdateMinimapTeam(bool isPlayerTeam)
    {
        TowerOwnershipSetter.UpdateTowerTeam(isPlayerTeam, _position.GetPositionX());
    }

    private void UpdateTowerEffect()
    {
        int towerIndex = TowerIdResolver.GetExtra(TargetType.FusionTower, _position.GetPositionX());
        GameObject tower = TowerViewProvider.GetTargetObject(TargetType.FusionTower, towerIndex);
        FusionTowerEffect effect = tower.GetComponentInChildren<FusionTowerEffect>();
        bool isPlayerTeam = TowerStateStore.IsSameSlotAsPlayer(TargetType.FusionTower, _position.GetPositionX());
        // The callback is empty, so nothing here waits for the team change to finish.
        effect.ChangeTeam(isPlayerTeam, () => { });
        CubeFusionTower cubeTower = tower.GetComponentInChildren<CubeFusionTower>();
        cubeTower.SwitchColours(isPlayerTeam);
    }

    private IEnumerator RebuildTowerCubes()
    {
        int towerId = _position.GetPositionX();
        int towerIndex = TowerIdResolver.GetExtra(TargetType.FusionTower, towerId);
        // These two yields defer the reset and relinking by two runner steps.
        yield return null;
        yield return null;
        ChunkLoader.ResetCubeGroup(TargetType.FusionTower, towerIndex);
        RefreshChunkMeshes(towerId);
        HashSet<CubeData> chunks = ChunkIndex.GetTargets(TargetType.FusionTower, towerIndex);
        // RebuildCubeLinks is called with the same set until the set is empty, so each call has to
        // remove entries for the loop to end. An already empty set skips it entirely.
        while (chunks.Count > 0)
        {
            ChunkLoader.RebuildCubeLinks(chunks, TargetType.FusionTower, towerIndex);
        }
        ValidateTowerCubes();
    }

    private void RefreshChunkMeshes(int towerId)
    {
        int towerIndex = TowerIdResolver.GetExtra(TargetType.FusionTower, towerId);
        GameObject tower = TowerViewProvider.GetTargetObject(TargetType.FusionTower, towerIndex);
        ChunkMeshUpdater meshUpdater = tower.GetComponentInChildren<ChunkMeshUpdater>();
        // A tower without a ChunkMeshUpdater skips the mesh refresh, but the link rebuild still
        // runs afterwards.
        if (meshUpdater != null)
        {
            ChunkStorage storage = TowerChunkProvider.GetChunkStorage(TargetType.FusionTower, towerIndex);
            HashSet<CubeData> cubes = storage.GetCubes();
            meshUpdater.UpdateNodes(null, cubes);
            meshUpdater.ResetNodeStates(cubes, null);
        }
    }

    private void ValidateTowerCubes()
    {
        int towerIndex = TowerIdResolver.GetExtra(TargetType.FusionTower, _position.GetPositionX());
        ChunkStorage storage = TowerChunkProvider.GetChunkStorage(TargetType.FusionTower, towerIndex);
        HashSet<CubeData> cubes = storage.GetCubes();
        foreach (CubeData cube in cubes)
        {
            // Each cube whose current health differs from its total after the rebuild is reported
            // with its grid location. No cube is changed here.
            if (cube.currentHealth != cube.totalHealth)
            {
                ErrorReporter.Report(StringResolver.ResolveString(85244918), cube.gridLocation.ToString(), null, null);
            }
        }
    }
}
