/*
 * Whether the player may play Classic battles: the player's level must reach the level the game
 * requires for Classic mode, which is loaded when the mothership starts.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class ClassicModeAvailability : ComponentBase2
{
    float _requiredLevel = float.MaxValue;
    uint _playerLevel;

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    [Inject]
    internal IPlayerLevel PlayerLevel { private get; set; }

    public void OnDependenciesInjected()
    {
        PlayerLevel.OnPlayerLevelChanged(OnPlayerLevelChanged);
        RequestFactory.Create<ClanRequest>().SetAnswer(new ServiceAnswer<FloatValue>(OnRequirementLoaded)).Execute();
    }

    public GameModeAvailabilityState CanPlayClassicGameMode()
    {
        return _playerLevel >= _requiredLevel ? GameModeAvailabilityState.Enabled : GameModeAvailabilityState.PlayerLevelTooLow;
    }

    void OnRequirementLoaded(FloatValue requiredLevel)
    {
        _requiredLevel = requiredLevel.Value;
    }

    void OnPlayerLevelChanged(uint level)
    {
        _playerLevel = level;
    }
}
