/// <summary>
/// Keeps map pings timed and drawn. A ping listener, registered once dependencies are injected,
/// records each ping's creation time and team in the shared DelayedDestroyComponent. It also counts
/// pings from the local player's slot, and once that count reaches the image limit it sets the
/// removal delay to the fade duration and broadcasts it. Each Tick first destroys pings whose age
/// has reached the removal delay, then rescales and darkens every MapPingComponent by its camera
/// distance. Add must supply the DelayedDestroyComponent before a ping arrives or Tick runs, since
/// both read timeData directly.
/// </summary>
internal sealed class MapPingFadeEngine : ComponentBase2, Svelto.ES.Legacy.IEngine, Svelto.Ticker.ITickable, Svelto.Ticker.ITickableBase
{
    /// <summary>
    /// Single shared time and team store: the latest Add of this type replaces it, and Remove sets
    /// it to null.
    /// </summary>
    DelayedDestroyComponent timeData;
    readonly System.Collections.Generic.List<MapPingComponent> mapPingComponents = new System.Collections.Generic.List<MapPingComponent>();
    /// <summary>
    /// Scratch list reused across ticks, so expired pings are collected during dictionary
    /// enumeration and destroyed only after it ends.
    /// </summary>
    readonly System.Collections.Generic.List<UnityEngine.GameObject> objectsToRemove = new System.Collections.Generic.List<UnityEngine.GameObject>();
    PingRelay pingComponentService;
    FloatBroadcaster fadeTimeBroadcaster;
    GameObjectPool gameObjectPool;
    TargetAssignments localPlayerRepository;

    [Svelto.IoC.Inject]
    PingRelay __pingComponentService
    {
        set { pingComponentService = value; }
        get { return pingComponentService; }
    }

    [Svelto.IoC.Inject]
    FloatBroadcaster __fadeTimeBroadcaster
    {
        set { fadeTimeBroadcaster = value; }
        get { return fadeTimeBroadcaster; }
    }

    [Svelto.IoC.Inject]
    GameObjectPool __gameObjectPool
    {
        set { gameObjectPool = value; }
        get { return gameObjectPool; }
    }

    [Svelto.IoC.Inject]
    TargetAssignments __localPlayerRepository
    {
        set { localPlayerRepository = value; }
        get { return localPlayerRepository; }
    }

    public void OnDependenciesInjected()
    {
        // Time and team entries are added together here, which lets RemovePreviousPing look up the
        // team of any timed ping.
        __pingComponentService.AddPingListener((UnityEngine.GameObject origin, Simulation.PingType type, int teamId) =>
        {
            this.timeData.AddNewComponent(origin, UnityEngine.Time.time);
            this.timeData.AddTeamReference(origin, teamId);

            // Only pings from the local player's slot count toward the limit. For example, with
            // MaxImageCount 3, the third local ping brings FadingCount to 3, so the removal delay
            // becomes FadeDuration.
            if (teamId == this.__localPlayerRepository.GetPlayerSlot())
            {
                this.timeData.FadingCount = this.timeData.FadingCount + 1;
                if (this.timeData.FadingCount >= this.timeData.MaxImageCount)
                {
                    this.timeData.TimeToRemoveFadingImagePool = this.timeData.FadeDuration;
                    this.__fadeTimeBroadcaster.Broadcast(this.timeData.FadeDuration);
                }
            }
        });
    }

    public System.Type[] AcceptedComponents()
    {
        return new System.Type[] { typeof(DelayedDestroyComponent), typeof(MapPingComponent) };
    }

    public void Add(Svelto.ES.Legacy.IComponent obj)
    {
        if (obj is DelayedDestroyComponent)
        {
            this.timeData = obj as DelayedDestroyComponent;
        }
        else if (obj is MapPingComponent)
        {
            this.mapPingComponents.Add(obj as MapPingComponent);
        }
    }

    public void Remove(Svelto.ES.Legacy.IComponent obj)
    {
        if (obj is DelayedDestroyComponent)
        {
            this.timeData = null;
        }
        else if (obj is MapPingComponent)
        {
            this.mapPingComponents.Remove(obj as MapPingComponent);
        }
    }

    public void Tick(float time)
    {
        this.RemovePreviousPing();

        if (this.mapPingComponents.Count > 0)
        {
            float distance;
            float scalingUpPercentage;
            float decresingColorPercentage;

            // Iterates over a copy so that Add or Remove calls made while pings are updated cannot
            // disturb the loop.
            System.Collections.Generic.List<MapPingComponent> temporaryPingComponentList = new System.Collections.Generic.List<MapPingComponent>(this.mapPingComponents);

            for (int i = 0; i < temporaryPingComponentList.Count; i++)
            {
                distance = temporaryPingComponentList[i].GetCameraDistance();
                scalingUpPercentage = temporaryPingComponentList[i].GetScalingUpPercentage();
                decresingColorPercentage = temporaryPingComponentList[i].GetDecresingColorPercentage();

                if (scalingUpPercentage > 0)
                {
                    // Scale grows linearly with absolute distance. For example, a percentage of
                    // 0.1 at distance -20 gives 1 + 0.1 * 20 = 3, which is three times the initial
                    // scale.
                    float pingPercentage = 1 + scalingUpPercentage * UnityEngine.Mathf.Abs(distance);
                    temporaryPingComponentList[i].SetMapPingScale(temporaryPingComponentList[i].GetMapPingInitialScale() * pingPercentage);
                }
                if (decresingColorPercentage > 0)
                {
                    this.UpdateColorIfNeeded(distance, temporaryPingComponentList[i], decresingColorPercentage);
                }
            }
        }
    }

    void RemovePreviousPing()
    {
        // Once the limit has been reached, the count restarts at zero before the expiry scan. The
        // decrement below is guarded by > 0, so the count cannot go negative.
        if (this.timeData.FadingCount >= this.timeData.MaxImageCount)
        {
            this.timeData.FadingCount = 0;
        }

        int i;
        UnityEngine.GameObject mapPingToRemove;

        System.Collections.Generic.Dictionary<UnityEngine.GameObject, float> objectsAndTimeData = this.timeData.TimeData();
        System.Collections.Generic.Dictionary<UnityEngine.GameObject, int> objectsAndTeamId = this.timeData.TeamIdData();

        if (objectsAndTimeData.Count > 0)
        {
            float currentTime = UnityEngine.Time.time;

            foreach (System.Collections.Generic.KeyValuePair<UnityEngine.GameObject, float> pingObjectAndTime in objectsAndTimeData)
            {
                // A ping created at 10 s with a delay of 2 s is removed on the first tick at or
                // after 12 s.
                if ((currentTime - pingObjectAndTime.Value) >= this.timeData.TimeToRemoveFadingImagePool)
                {
                    this.objectsToRemove.Add(pingObjectAndTime.Key);

                    if (this.__localPlayerRepository.GetPlayerSlot() == objectsAndTeamId[pingObjectAndTime.Key] && this.timeData.FadingCount > 0)
                        this.timeData.FadingCount = this.timeData.FadingCount - 1;
                }
            }

            // Removal happens after the foreach, because changing a Dictionary while enumerating
            // it throws InvalidOperationException.
            for (i = 0; i < this.objectsToRemove.Count; i++)
            {
                mapPingToRemove = this.objectsToRemove[i];

                this.timeData.RemoveReferenceData(mapPingToRemove);
                this.timeData.RemoveTeamReferenceData(mapPingToRemove);

                UnityEngine.Object.Destroy(mapPingToRemove);
            }

            this.objectsToRemove.Clear();
        }
    }

    void UpdateColorIfNeeded(float distance, MapPingComponent pingComponent, float percentage)
    {
        UnityEngine.Color originalColor = pingComponent.GetMapPingInitialColor();
        // Each channel is scaled by (1 - percentage * |distance|). For example, r = 1.0 with
        // percentage 0.02 at distance 10 gives 0.8. The three-argument constructor sets alpha to
        // 1.
        UnityEngine.Color colorToUpdate = new UnityEngine.Color(originalColor.r - percentage * UnityEngine.Mathf.Abs(distance) * originalColor.r, originalColor.g - percentage * UnityEngine.Mathf.Abs(distance) * originalColor.g, originalColor.b - percentage * UnityEngine.Mathf.Abs(distance) * originalColor.b);
        // The background keeps the darkened RGB values at half opacity.
        UnityEngine.Color backgroundColor = new UnityEngine.Color(colorToUpdate.r, colorToUpdate.g, colorToUpdate.b, 0.5f);

        pingComponent.SetMapPingColor(colorToUpdate, backgroundColor);
    }
}
