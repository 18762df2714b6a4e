/*
 * Whether the player may queue for a matchmaking battle: the player's level must reach the level
 * the game requires for the arena, which is loaded when the mothership starts.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class NormalModeAvailability : ComponentBase2
{
    float _requiredLevel;
    uint _playerLevel;

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    [Inject]
    internal IPlayerLevel PlayerLevel { private get; set; }

    public void OnDependenciesInjected()
    {
        PlayerLevel.OnPlayerLevelChanged(OnPlayerLevelChanged);
        RequestFactory.Create<IArenaRequirementsRequest>().SetAnswer(new ServiceAnswer<FloatWrapper>(OnRequirementLoaded)).Execute();
    }

    public GameModeAvailabilityState CanPlayMatchmakingBattle()
    {
        return _playerLevel >= _requiredLevel ? GameModeAvailabilityState.Enabled : GameModeAvailabilityState.PlayerLevelTooLow;
    }

    void OnRequirementLoaded(FloatWrapper requiredLevel)
    {
        _requiredLevel = requiredLevel.Value;
    }

    void OnPlayerLevelChanged(uint level)
    {
        _playerLevel = level;
    }
}
