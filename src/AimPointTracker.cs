using UnityEngine;
using Svelto.Ticker;
using System.Collections.Generic;

internal sealed class AimPointTracker : ITickable
{
    private float _fadeDistance = 1;
    private UnityEngine.Vector3 _aimOffset;

    private System.Collections.Generic.Dictionary<int, TargetViewModel> _trackers = new System.Collections.Generic.Dictionary<int, TargetViewModel>();

    private UnityEngine.Transform _cameraTransform;

    private TargetObjectProvider _physicsWorld;
    private BodyLookup _hitDetector;
    private WeaponRaycastContainer _raycastContainer;
    private TargetIndexTable _ballistics;
    private TargetAssignments _playerFilter;
    private CameraProbe _localPlayerService;
    private GameObjectPool _markerPool;
    private MachineSetup _entityRegistry;

    [Svelto.IoC.Inject]
    public TargetObjectProvider PhysicsWorld
    {
        private get {
            return _physicsWorld;
        }
        set {
            _physicsWorld = value;
        }
    }

    [Svelto.IoC.Inject]
    public BodyLookup HitDetector
    {
        private get {
            return _hitDetector;
        }
        set {
            _hitDetector = value;
        }
    }

    [Svelto.IoC.Inject]
    public WeaponRaycastContainer RaycastContainer
    {
        private get {
            return _raycastContainer;
        }
        set {
            _raycastContainer = value;
        }
    }

    [Svelto.IoC.Inject]
    public TargetIndexTable Ballistics
    {
        get
        {
            return _ballistics;
        }
        private set
        {
            _ballistics = value;
        }
    }

    [Svelto.IoC.Inject]
    public TargetAssignments PlayerFilter
    {
        private get {
            return _playerFilter;
        }
        set {
            _playerFilter = value;
        }
    }

    [Svelto.IoC.Inject]
    public CameraProbe LocalPlayerService
    {
        private get {
            return _localPlayerService;
        }
        set {
            _localPlayerService = value;
        }
    }

    [Svelto.IoC.Inject]
    public GameObjectPool MarkerPool
    {
        private get {
            return _markerPool;
        }
        set {
            _markerPool = value;
        }
    }

    [Svelto.IoC.Inject]
    public MachineSetup EntityRegistry
    {
        private get {
            return _entityRegistry;
        }
        set {
            _entityRegistry = value;
        }
    }

    private UnityEngine.GameObject _visibleMarkerPrefab;
    private UnityEngine.GameObject _lockedMarkerPrefab;
    private UnityEngine.GameObject _defaultMarkerPrefab;

    public void Initialize(UnityEngine.GameObject visibleMarker, UnityEngine.GameObject lockedMarker, UnityEngine.GameObject defaultMarker, float fadeDistance, UnityEngine.Vector3 aimOffset)
    {
        _visibleMarkerPrefab = visibleMarker;
        _lockedMarkerPrefab = lockedMarker;
        _defaultMarkerPrefab = defaultMarker;
        _fadeDistance = fadeDistance;
        _aimOffset = aimOffset;

        MarkerPool.Preallocate(visibleMarker, 1, SetupPooledMarker);
        MarkerPool.Preallocate(_lockedMarkerPrefab, 4, SetupPooledMarker);
        MarkerPool.Preallocate(_defaultMarkerPrefab, 4, SetupPooledMarker);

        EntityRegistry.AddBuiltListener(OnMachineBuilt);
    }

    private void OnMachineBuilt(UnityEngine.GameObject machine, MachineSetupData data, bool isLocal)
    {
        _cameraTransform = (UnityEngine.Camera.main.GetComponent<UnityEngine.Transform>());
        EntityRegistry.RemoveBuiltListener(OnMachineBuilt);
    }

    private void SetupPooledMarker(UnityEngine.GameObject marker)
    {
        marker.SetActive(false);
        AutoRecycleBehaviour recycler = marker.AddComponent<AutoRecycleBehaviour>();
        recycler.SetPool(MarkerPool);
    }

    public void AddTracker(RailGunWeapon weapon, int targetId)
    {
        if (!_trackers.ContainsKey(targetId))
        {
            _trackers[targetId] = new TargetViewModel(targetId, HitDetector, RaycastContainer, PlayerFilter, Ballistics);
        }
        _trackers[targetId].entityList.Add(weapon);
    }

    public void RemoveTracker(RailGunWeapon weapon, int targetId)
    {
        _trackers[targetId].entityList.Remove(weapon);
        if (weapon == _trackers[targetId].entity)
        {
            UpdateTrackerState(0, weapon, targetId);
        }
    }

    public void UpdateTrackerState(FireTimingController.FireState state, RailGunWeapon weapon, int targetId)
    {
        if (_trackers.ContainsKey(targetId))
        {
            TargetViewModel tracker = _trackers[targetId];
        
            if (state == FireTimingController.FireState.Dead)
            {
                if (tracker.entity == null)
                {
                    ActivateMarker(weapon, ref tracker);
                }
            }
            else
            {
                if (tracker.entity == weapon)
                {
                    DeactivateMarker(tracker);

                    RailGunWeapon replacement = FindReplacement(tracker, weapon);
                    if (replacement != null)
                    {
                        ActivateMarker(replacement, ref tracker);
                    }
                }
            }
        }
    }

    public void TryActivateTracker(int targetId, RailGunWeapon weapon)
    {
        TargetViewModel tracker;
        if (_trackers.TryGetValue(targetId, out tracker))
        {
            if (tracker.entity == null)
            {
                ActivateMarker(weapon, ref tracker);
            }
        }
    }

    public void DeactivateTracker(int targetId)
    {
        TargetViewModel tracker;
        if (_trackers.TryGetValue(targetId, out tracker))
        {
            DeactivateMarker(tracker);
        }
    }

    private void ActivateMarker(RailGunWeapon weapon, ref TargetViewModel tracker)
    {
        tracker.entity = weapon;

        UnityEngine.GameObject prefab = null;
        if (tracker.IsVisible())
        {
            prefab = _visibleMarkerPrefab;
        }
        else if (tracker.IsLocked())
        {
            prefab = _lockedMarkerPrefab;
        }
        else
        {
            prefab = _defaultMarkerPrefab;
        }

        UnityEngine.GameObject marker = MarkerPool.Use(prefab);
        marker.SetActive(true);
        tracker.Bind(marker);
    }

    private void DeactivateMarker(TargetViewModel tracker)
    {
        tracker.entity = null;

        if (tracker.viewTransform != null)
        {
            tracker.viewTransform.gameObject.SetActive(false);
            tracker.viewTransform = null;
        }
    }

    private RailGunWeapon FindReplacement(TargetViewModel tracker, RailGunWeapon excluded)
    {
        for (int i = 0; i < tracker.entityList.Count; ++i)
        {
            if (tracker.entityList[i] != excluded && tracker.entityList[i].GetState() == FireTimingController.FireState.Dead && tracker.entityList[i].IsGroupLeader())
            {
                return tracker.entityList[i];
            }
        }

        return null;
    }

    public void Tick(float deltaTime)
    {
        foreach (KeyValuePair<int, TargetViewModel> entry in _trackers)
        {
            TargetViewModel tracker = entry.Value;

            if (tracker.viewTransform != null)
            {
                if (tracker.entity != null && tracker.GetBody() != null)
                {
                    UnityEngine.Vector3 muzzlePosition = tracker.entity.GetMuzzlePosition();
                    UnityEngine.Vector3 markerPosition = UpdateMarkerPosition(tracker);

                    float distance = UnityEngine.Vector3.Distance(markerPosition, muzzlePosition);
                    UpdateMarkerFade(tracker, distance);
                }
                else
                {
                    DeactivateMarker(tracker);
                }
            }
        }
    }

    private UnityEngine.Vector3 UpdateMarkerPosition(TargetViewModel tracker)
    {
        if (tracker.IsVisible())
        {
            return PlaceMarkerByRaycast(tracker);
        }
        else
        {
            return PlaceMarkerAtAimPoint(tracker);
        }
    }

    private UnityEngine.Vector3 PlaceMarkerByRaycast(TargetViewModel tracker)
    {
        UnityEngine.Vector3 aimPoint = tracker.GetWeaponRaycast().aimPoint;

        UnityEngine.Vector3 muzzlePosition = tracker.entity.GetMuzzlePosition();
        UnityEngine.Vector3 muzzleDirection = tracker.entity.GetMuzzleDirection();

        bool hit;

        HitScan.RayInput ray;
        ray = new HitScan.RayInput();
        ray.origin = muzzlePosition;
        ray.direction = muzzleDirection;
        ray.range = tracker.entity.GetRange();
        HitScan.Context settings;
        settings = new HitScan.Context();
        settings.targetingSystem = PhysicsWorld;
        settings.targetSelector = PlayerFilter;
        settings.audioPlayer = Ballistics;
        settings.shotSpawner = LocalPlayerService;
        string layer;
        if (tracker.IsLocked())
        {
            layer = HitScan.AllyLayerName;
        }
        else
        {
            layer = HitScan.EnemyLayerName;
        }
        settings.layerName = layer;
        settings.targetId = PlayerFilter.GetPlayerSlot();
        settings.isAi = false;
        HitScan.RayResult result;
        result = new HitScan.RayResult();
        result.normal = UnityEngine.Vector3.up;
        hit = HitScan.Cast(ref ray, ref settings, ref result);

        tracker.GetParticles().renderer.enabled = hit;

        aimPoint = result.hitPoint;
        tracker.viewTransform.position = aimPoint;

        if (UnityEngine.Vector3.Dot(UnityEngine.Vector3.up, result.normal) < 0.9f)
        {
            tracker.viewTransform.LookAt(UnityEngine.Vector3.up, result.normal);
        }
        else
        {
            tracker.viewTransform.LookAt(UnityEngine.Vector3.forward, result.normal);
        }

        return aimPoint;
    }

    private UnityEngine.Vector3 PlaceMarkerAtAimPoint(TargetViewModel tracker)
    {
        UnityEngine.Vector3 aimPoint = tracker.GetWeaponRaycast().aimPoint;

        tracker.viewTransform.position = aimPoint;

        UnityEngine.Vector3 toCamera = _cameraTransform.position - tracker.viewTransform.position;

        UnityEngine.Vector3 lookTarget = tracker.GetBody().worldCenterOfMass + _aimOffset;
        tracker.viewTransform.LookAt(lookTarget, toCamera);

        return aimPoint;
    }

    private void UpdateMarkerFade(TargetViewModel tracker, float distance)
    {
        if (!tracker.IsVisible())
        {
            tracker.GetMeshRenderer().enabled = true;

            float ratio = 1;
            if (distance < _fadeDistance * 2)
            {
                ratio = distance / (_fadeDistance * 2);
            }

            float offset = ratio - 1;
            if (tracker.GetMeshRenderer().material != null)
            {
                tracker.GetMeshRenderer().material.mainTextureOffset = new UnityEngine.Vector2(0, offset);
            }
        }
    }
}
