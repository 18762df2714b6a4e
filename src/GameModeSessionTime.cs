/*
 * Tracks which game mode the app is in and how long it has spent in building and in multiplayer.
 * OnDependenciesInjected must run after WorldSwitching is injected. It subscribes to world
 * switches, and on each switch reclassifies the mode from AppFlags, logs it to analytics and
 * zeroes one timer. Tick sends a heartbeat analytics event every 6 seconds. It also adds frame
 * time to the timer of the current mode. The two timers are static, so all instances share them
 * and the static getters read them.
 */
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class GameModeSessionTime : ComponentBase2, ITickable
{
    public GameModeSessionTime()
    {
    }

    [Inject]
    public IDispatchWorldSwitching WorldSwitching
    {
        private get { return worldSwitching; }
        set { worldSwitching = value; }
    }

    public static float GetBuildingTime()
    {
        return buildingTime;
    }

    private static void SetBuildingTime(float time)
    {
        buildingTime = time;
    }

    public static float GetMultiplayerTime()
    {
        return multiplayerTime;
    }

    private static void SetMultiplayerTime(float time)
    {
        multiplayerTime = time;
    }

    public void OnDependenciesInjected()
    {
        WorldSwitching.OnWorldJustSwitched += switched =>
        {
            // Mothership is checked first, so it wins over multiplayer when both flags hold.
            if (AppFlags.IsMothership)
            {
                currentMode = GameMode.Building;
                currentModeType = null;
            }
            else if (AppFlags.IsMultiplayer())
            {
                currentMode = GameMode.Multiplayer;
                // Only multiplayer keeps a mode type; the other modes clear it, so the analytics
                // type name becomes an empty string.
                currentModeType = AppFlags.GetGameMode();
            }
            else
            {
                currentMode = GameMode.Singleplayer;
                currentModeType = null;
            }

            modeName = currentMode.ToString();
            string source;
            if (currentModeType != null)
            {
                source = currentModeType.Value.ToString();
            }
            else
            {
                source = string.Empty;
            }

            modeTypeName = source;
            AnalyticsEvents.LogOptionalDetail(modeName, modeTypeName);
            // Entering building zeroes the building timer. Any other mode zeroes the multiplayer
            // timer, including singleplayer, which Tick never advances.
            if (currentMode == GameMode.Building)
            {
                SetBuildingTime(0f);
            }
            else
            {
                SetMultiplayerTime(0f);
            }
        };
    }

    public void Tick(float deltaTime)
    {
        // Until the first switch, the mode and type names are null, and those nulls are what the
        // heartbeat logs.
        heartbeatTimer += deltaTime;
        if (heartbeatTimer > 6f)
        {
            // Subtracting rather than zeroing keeps the leftover time. A tick that lifts the timer
            // to 6.5 leaves 0.5, so heartbeats stay 6 seconds apart on average. A single tick logs
            // at most once, however large deltaTime is.
            heartbeatTimer -= 6f;
            AnalyticsEvents.LogOptionalDetailAlt(modeName, modeTypeName);
        }

        if (currentMode == GameMode.Building)
        {
            SetBuildingTime(GetBuildingTime() + deltaTime);
            // Building time and multiplayer time never both grow in one tick.
            return;
        }

        if (currentMode == GameMode.Multiplayer)
        {
            SetMultiplayerTime(GetMultiplayerTime() + deltaTime);
        }
    }

    private GameMode currentMode;
    private GameModeType? currentModeType;
    private string modeName;
    private string modeTypeName;
    private float heartbeatTimer;
    private IDispatchWorldSwitching worldSwitching;
    private static float buildingTime;
    private static float multiplayerTime;
}
