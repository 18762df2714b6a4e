/*
 * Places map pings on the minimap or in the 3D world, and also shows pings reported through
 * ActionService. OnInput reads three input channels. A press while pinging is allowed records a
 * ping type and the mouse position. Releasing every channel, with the cooldown reading at or below
 * zero, places the ping at the recorded position. Placement chooses world or minimap by whether
 * that position falls outside the minimap square. It spawns the prefab for the type, labels it
 * with a player name, raises it on the relay, plays a sound and sends a MapPingEvent. Components
 * arrive through Add and Remove, and the corner transforms arrive through TransformNotifier.
 */
using Fabric;
using Simulation;
using Svelto.DataStructures;
using Svelto.ES.Legacy;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class MapPingEngine : ComponentBase2, IEngine, ITickable, Svelto.Ticker.ITickableBase
{
    /// <summary>
    /// Mouse position captured on the first press, not on release; both placement paths use this
    /// stored value.
    /// </summary>
    private UnityEngine.Vector3 pingScreenPosition;

    private UnityEngine.Transform mapCornerStart;

    private UnityEngine.Transform mapCornerEnd;

    /// <summary>
    /// True from a press until release or until pinging becomes unavailable. While it is set,
    /// further presses capture nothing new.
    /// </summary>
    private bool pingHeld;

    /// <summary>
    /// Type set by the pressed channel; placement uses it only when the ping selector returns
    /// UNKNOWN.
    /// </summary>
    private PingType pendingPingType = PingType.UNKNOWN;

    private Simulation.IMiniMapViewComponent miniMapView;

    private IPingSelectorComponent pingSelector;

    private IPingPrefabsComponent pingPrefabs;

    private DelayedDestroyComponent pingCooldown;

    private TargetAssignments registry;

    private ActionBridge actionBridge;

    private TransformChangedNotifier transformNotifier;

    private GameObjectPool pool;

    private IGameObjectFactory gameObjectFactory;

    private PingRelay pingRelay;

    private INetworkEventHandler networkEventHandler;

    private ActionService actionService;

    /// <summary>
    /// Sound event names indexed by the PingType value cast to int; there are three slots.
    /// </summary>
    private string[] pingSounds = new string[3];

    public MapPingEngine()
    {
        pingSounds[0] = StringResolver.ResolveString(85245246);
        pingSounds[1] = StringResolver.ResolveString(85245221);
        pingSounds[2] = StringResolver.ResolveString(85245377);
    }

    [Inject]
    private TargetAssignments Registry
    {
        get
        {
            return registry;
        }
        set
        {
            registry = value;
        }
    }

    [Inject]
    private ActionBridge Bridge
    {
        get
        {
            return actionBridge;
        }
        set
        {
            actionBridge = value;
        }
    }

    [Inject]
    private TransformChangedNotifier TransformNotifier
    {
        get
        {
            return transformNotifier;
        }
        set
        {
            transformNotifier = value;
        }
    }

    [Inject]
    private GameObjectPool Pool
    {
        get
        {
            return pool;
        }
        set
        {
            pool = value;
        }
    }

    [Inject]
    private IGameObjectFactory GameObjectFactory
    {
        get
        {
            return gameObjectFactory;
        }
        set
        {
            gameObjectFactory = value;
        }
    }

    [Inject]
    private PingRelay Relay
    {
        get
        {
            return pingRelay;
        }
        set
        {
            pingRelay = value;
        }
    }

    [Inject]
    private INetworkEventHandler NetworkEvents
    {
        get
        {
            return networkEventHandler;
        }
        set
        {
            networkEventHandler = value;
        }
    }

    [Inject]
    private ActionService Actions
    {
        get
        {
            return actionService;
        }
        set
        {
            actionService = value;
        }
    }

    public void OnDependenciesInjected()
    {
        // Stores the corner transforms that PingOnMiniMap interpolates between, so they must have
        // arrived before a minimap ping.
        TransformNotifier.Subscribe(delegate (UnityEngine.Transform start, UnityEngine.Transform end)
        {
            mapCornerStart = start;
            mapCornerEnd = end;
        });
        // Shows a ping reported with its own position, type and player id, labelled with that
        // player's name. Unlike the local placement paths, it sends no network event.
        Actions.AddOnPing(delegate (UnityEngine.Vector3 position, PingType pingType, int playerId)
        {
            UnityEngine.GameObject gameObject = GameObjectFactory.Build(pingPrefabs.GetPingPrefabOfType(pingType).name);
            gameObject.transform.position = position;
            gameObject.GetComponent<MapPingComponent>().SetMapPingLabel(Bridge.GetName(playerId));
            Relay.RaisePing(gameObject, pingType, playerId);
            EventManager.Instance.PostEvent(pingSounds[(int)pingType], EventAction.PlaySound);
        });
    }

    public System.Type[] AcceptedComponents()
    {
        return new System.Type[5]
        {
            typeof(Simulation.IMiniMapViewComponent),
            typeof(IInputListener),
            typeof(IPingSelectorComponent),
            typeof(IPingPrefabsComponent),
            typeof(DelayedDestroyComponent)
        };
    }

    /// <summary>
    /// Each component fills one field, while an IInputListener is hooked to OnInput instead. A
    /// component matching several interfaces is handled only by the first matching branch.
    /// </summary>
    public void Add(IComponent component)
    {
        if (component is IInputListener)
        {
            (component as IInputListener).AddCharacterInputHandler(OnInput);
        }
        else if (component is Simulation.IMiniMapViewComponent)
        {
            miniMapView = component as Simulation.IMiniMapViewComponent;
        }
        else if (component is IPingSelectorComponent)
        {
            pingSelector = component as IPingSelectorComponent;
        }
        else if (component is IPingPrefabsComponent)
        {
            pingPrefabs = component as IPingPrefabsComponent;
        }
        else if (component is DelayedDestroyComponent)
        {
            pingCooldown = component as DelayedDestroyComponent;
        }
    }

    /// <summary>
    /// Mirrors Add: it unhooks OnInput or nulls the matching field.
    /// </summary>
    public void Remove(IComponent component)
    {
        if (component is IInputListener)
        {
            (component as IInputListener).RemoveCharacterInputHandler(OnInput);
        }
        else if (component is Simulation.IMiniMapViewComponent)
        {
            miniMapView = null;
        }
        else if (component is IPingSelectorComponent)
        {
            pingSelector = null;
        }
        else if (component is IPingPrefabsComponent)
        {
            pingPrefabs = null;
        }
        else if (component is DelayedDestroyComponent)
        {
            pingCooldown = null;
        }
    }

    /// <summary>
    /// Does nothing; pinging runs entirely from the input and ping callbacks.
    /// </summary>
    public void Tick(float deltaTime)
    {
    }

    private void OnInput(InputCharacterData input)
    {
        // Input slots 16, 17 and 18 feed the danger, move-here and going-here types; any value
        // above zero counts as pressed.
        float dangerInput = input.data[16];
        float moveHereInput = input.data[17];
        float goingHereInput = input.data[18];
        if (miniMapView.GetIsPingContextActive() && miniMapView.GetCanPing())
        {
            // The channels are tested in this order, so with several pressed the earlier one
            // decides. While held, the first captured type and position stay.
            if (dangerInput > 0f)
            {
                if (!pingHeld)
                {
                    pendingPingType = PingType.DANGER;
                    pingHeld = true;
                    pingScreenPosition = UnityEngine.Input.mousePosition;
                }
            }
            else if (moveHereInput > 0f)
            {
                if (!pingHeld)
                {
                    pendingPingType = PingType.MOVE_HERE;
                    pingHeld = true;
                    pingScreenPosition = UnityEngine.Input.mousePosition;
                }
            }
            else if (goingHereInput > 0f)
            {
                if (!pingHeld)
                {
                    pendingPingType = PingType.GOING_HERE;
                    pingHeld = true;
                    pingScreenPosition = UnityEngine.Input.mousePosition;
                }
            }
            else if (pingHeld && pingCooldown.__n1623c35981dbff9524fbf308() <= 0f)
            {
                // Reached when no channel is pressed, a ping was held and the cooldown value is
                // not above zero.
                pingHeld = false;
                if (IsOutsideMiniMap(pingScreenPosition))
                {
                    PingInWorld();
                }
                else
                {
                    PingOnMiniMap();
                }
            }
            else
            {
                // A release during cooldown, or with nothing held, drops the press without
                // pinging.
                pingHeld = false;
            }
        }
        else if (pingHeld)
        {
            // Losing the ping context or the permission to ping cancels a held press.
            pingHeld = false;
        }
    }

    /// <summary>
    /// Turns the stored screen point into world X/Z by linear interpolation between the two corner
    /// transforms. It then takes the ground height from a downward raycast.
    /// </summary>
    private void PingOnMiniMap()
    {
        float halfMapSize = miniMapView.GetScaledHalfMapSize();
        UnityEngine.Vector2 pixelOffset = miniMapView.GetPixelOffset();
        UnityEngine.Vector3 vector = pingScreenPosition;
        // X is measured from the right screen edge plus the pixel offset, and Y from the bottom
        // minus the offset. Example: width 1920, mouse x 1820 and offset 0 give 100; with
        // halfMapSize 100 the ratio is 100 / 200 = 0.5.
        vector = new UnityEngine.Vector3((float)UnityEngine.Screen.width - vector.x + pixelOffset.x, vector.y - pixelOffset.y, vector.z);
        float ratioX = vector.x / (halfMapSize * 2f);
        float ratioY = vector.y / (halfMapSize * 2f);
        // A ratio of 0 gives the start corner and 1 the end corner. Example: start x 0, end x -400
        // and ratio 0.5 give (-400 - 0) * 0.5 + 0 = -200.
        float worldX = (mapCornerEnd.position.x - mapCornerStart.position.x) * ratioX + mapCornerStart.position.x;
        float worldZ = (mapCornerEnd.position.z - mapCornerStart.position.z) * ratioY + mapCornerStart.position.z;
        // The ray starts 1,000,000 units up and points straight down, and the mask limits it to
        // the two layer bits set below.
        UnityEngine.Ray ray = new UnityEngine.Ray(new UnityEngine.Vector3(worldX, 1000000f, worldZ), UnityEngine.Vector3.down);
        int mask = 65536;
        mask |= 0x20000;
        UnityEngine.RaycastHit hitInfo;
        UnityEngine.Physics.Raycast(ray, out hitInfo, 1000000f, mask);
        UnityEngine.Vector3 pingPosition = new UnityEngine.Vector3(worldX, hitInfo.point.y, worldZ);
        // A ping spawns only for points that pass this test: x below the start corner and above
        // the end corner, z above start and below end. Any other point yields no ping and no
        // sound.
        if (pingPosition.x < mapCornerStart.position.x && pingPosition.x > mapCornerEnd.position.x && pingPosition.z > mapCornerStart.position.z && pingPosition.z < mapCornerEnd.position.z)
        {
            // A type chosen in the ping selector overrides the type set by the pressed channel.
            PingType pingType = pingSelector.GetSelectedPingType();
            if (pingType == PingType.UNKNOWN)
            {
                pingType = pendingPingType;
            }
            UnityEngine.GameObject gameObject = pingPrefabs.GetPingPrefabOfType(pingType);
            UnityEngine.GameObject gameObject2 = GameObjectFactory.Build(gameObject.name);
            gameObject2.transform.position = pingPosition;
            gameObject2.GetComponent<MapPingComponent>().SetMapPingLabel(Bridge.GetName(Registry.GetPlayerSlot()));
            Relay.RaisePing(gameObject2, pingType, Registry.GetPlayerSlot());
            EventManager.Instance.PostEvent(pingSounds[(int)pingType], EventAction.PlaySound);
            // The network message carries the player slot, that slot's Player target slot, the
            // ping type and the ground position.
            NetworkEvents.Handle(global::NetworkEvents.NetworkEvent.MapPingEvent, new PingMessage(Registry.GetPlayerSlot(), Registry.GetTargetSlot(TargetType.Player, Registry.GetPlayerSlot()), pingType, pingPosition));
        }
    }

    /// <summary>
    /// Casts from the main camera through the stored screen point, up to 1000 units, on the same
    /// two layers. A hit places the ping at the hit point; a miss only plays a separate sound.
    /// </summary>
    private void PingInWorld()
    {
        UnityEngine.Camera main = UnityEngine.Camera.main;
        UnityEngine.Ray ray = main.ScreenPointToRay(pingScreenPosition);
        int mask = 65536;
        mask |= 0x20000;
        UnityEngine.RaycastHit hitInfo;
        if (UnityEngine.Physics.Raycast(ray, out hitInfo, 1000f, mask))
        {
            PingType pingType = pingSelector.GetSelectedPingType();
            if (pingType == PingType.UNKNOWN)
            {
                pingType = pendingPingType;
            }
            UnityEngine.GameObject gameObject = pingPrefabs.GetPingPrefabOfType(pingType);
            UnityEngine.GameObject gameObject2 = GameObjectFactory.Build(gameObject.name);
            gameObject2.transform.position = hitInfo.point;
            gameObject2.GetComponent<MapPingComponent>().SetMapPingLabel(Bridge.GetName(Registry.GetPlayerSlot()));
            Relay.RaisePing(gameObject2, pingType, Registry.GetPlayerSlot());
            EventManager.Instance.PostEvent(pingSounds[(int)pingType], EventAction.PlaySound);
            NetworkEvents.Handle(global::NetworkEvents.NetworkEvent.MapPingEvent, new PingMessage(Registry.GetPlayerSlot(), Registry.GetTargetSlot(TargetType.Player, Registry.GetPlayerSlot()), pingType, hitInfo.point));
        }
        else
        {
            EventManager.Instance.PostEvent(StringResolver.ResolveString(85245333), EventAction.PlaySound);
        }
    }

    /// <summary>
    /// Applies the same right-edge transform as PingOnMiniMap and tests only the upper bound.
    /// Example: halfMapSize 100 and a transformed x of 250 exceed 200, giving true.
    /// </summary>
    private bool IsOutsideMiniMap(UnityEngine.Vector3 screenPosition)
    {
        float halfMapSize = miniMapView.GetScaledHalfMapSize();
        UnityEngine.Vector2 pixelOffset = miniMapView.GetPixelOffset();
        UnityEngine.Vector3 vector = new UnityEngine.Vector3((float)UnityEngine.Screen.width - screenPosition.x + pixelOffset.x, screenPosition.y - pixelOffset.y, screenPosition.z);
        if (vector.x > halfMapSize * 2f || vector.y > halfMapSize * 2f)
        {
            return true;
        }
        return false;
    }
}
