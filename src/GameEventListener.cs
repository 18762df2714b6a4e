internal sealed class GameEventListener
{
    public void SubscribeEvents(CoreEventBus window)
    {
        window.lgz(OnInitialized);
        window.lhb(OnBaseInitialized);
        window.lhd(OnAllyCoreSpawned);
        window.lhf(OnCoreSpawned);
        window.lhh(OnPreSpawn);
    }

    public void UnsubscribeEvents(CoreEventBus window)
    {
        window.lha(OnInitialized);
        window.lhc(OnBaseInitialized);
        window.lhe(OnAllyCoreSpawned);
        window.lhg(OnCoreSpawned);
        window.lhi(OnPreSpawn);
    }

    void OnInitialized() { }
    void OnBaseInitialized(UnityEngine.Vector3 position) { }
    void OnAllyCoreSpawned(int playerId) { }
    void OnCoreSpawned(UnityEngine.Vector3 position) { }
    void OnPreSpawn() { }
}
