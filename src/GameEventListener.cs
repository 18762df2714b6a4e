/// <summary>
/// Registers five handlers on a CoreEventBus and unregisters the same five. Each handler has an
/// empty body, so raising these events here runs no code.
/// </summary>
internal sealed class GameEventListener
{
    public void SubscribeEvents(CoreEventBus window)
    {
        window.AddOnPreSpawnNotice(OnInitialized);
        window.AddOnCoreAppeared(OnBaseInitialized);
        window.AddOnCoreTaken(OnAllyCoreSpawned);
        window.AddOnCoreSpawned(OnCoreSpawned);
        window.AddOnPreSpawn(OnPreSpawn);
    }

    /// <summary>
    /// Removal matches by method-group delegate, so this must be given the same bus that was passed
    /// to SubscribeEvents.
    /// </summary>
    public void UnsubscribeEvents(CoreEventBus window)
    {
        window.RemoveOnPreSpawnNotice(OnInitialized);
        window.RemoveOnCoreAppeared(OnBaseInitialized);
        window.RemoveOnCoreTaken(OnAllyCoreSpawned);
        window.RemoveOnCoreSpawned(OnCoreSpawned);
        window.RemoveOnPreSpawn(OnPreSpawn);
    }

    void OnInitialized() { }
    void OnBaseInitialized(UnityEngine.Vector3 position) { }
    void OnAllyCoreSpawned(int playerId) { }
    void OnCoreSpawned(UnityEngine.Vector3 position) { }
    void OnPreSpawn() { }
}
