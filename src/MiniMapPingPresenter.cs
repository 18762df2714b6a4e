/*
 * Places ping markers on the minimap. After injection it listens for pings and builds, for each
 * one, the marker prefab the view names for that ping type, positioned from the pinging entity's
 * world position. It also records the two world transforms that bound the map whenever they
 * change. The view arrives through Add, so a ping can be placed only once both the view and the
 * map points are set.
 */
using Simulation;
using Svelto.ES.Legacy;
using Svelto.Factories;
using Svelto.IoC;
using UnityEngine;

class MiniMapPingPresenter : ComponentBase2, IEngine
{
    private IMiniMapViewComponent miniMapView;
    private Transform minMapPointA;
    private Transform minMapPointB;


    [Inject]
    private PingRelay pingRelay { get; set; }
    [Inject]
    private IGameObjectFactory factory { get; set; }
    [Inject]
    private TransformChangedNotifier mapPointsNotifier { get; set; }
    [Inject]
    private PingMarkerNotifier pingNotifier { get; set; }

    public void OnDependenciesInjected()
    {
        pingRelay.AddPingListener((entityCreator, pingType, time) =>
        {
            var pingMarker = factory.Build(this.miniMapView.GetPingIndicatorNameOfType(pingType));
            pingMarker.SetActive(true);

            Vector3 remotePosition = entityCreator.transform.position;
            float halfSize = this.miniMapView.GetUnscaledHalfMapSize();
            Vector2 relativePosition = Vector2.zero;
            // Each axis turns world x or z into a fraction of the way from point A to point B; for
            // example A.x 0, B.x 100 and a remote x of 25 give 0.25.
            relativePosition.x = (remotePosition.x - this.minMapPointA.position.x) / (this.minMapPointB.position.x - this.minMapPointA.position.x);
            relativePosition.y = (remotePosition.z - this.minMapPointA.position.z) / (this.minMapPointB.position.z - this.minMapPointA.position.z);

            // The fraction is scaled by the full map width, twice the half size, and x is negated:
            // with a half size of 50, 0.25 becomes a local x of -25. World z becomes local y.
            Vector3 localPosition = new Vector3(- (relativePosition.x * halfSize * 2), relativePosition.y * halfSize * 2);

            pingMarker.transform.localPosition = localPosition;

            pingNotifier.Notify(pingMarker);
        });

        mapPointsNotifier.Subscribe(SetWorldMapPoints);
    }

    public System.Type[] AcceptedComponents()
    {
        return new[] { typeof(IMiniMapViewComponent) };
    }

    public void Add(IComponent comp)
    {
        if (comp is IMiniMapViewComponent)
            miniMapView = comp as IMiniMapViewComponent;
    }

    public void Remove(IComponent comp)
    {
        if (comp is IMiniMapViewComponent)
            miniMapView = null;
    }

    private void SetWorldMapPoints(Transform pointA, Transform pointB)
    {
        minMapPointA = pointA;
        minMapPointB = pointB;
    }
}
