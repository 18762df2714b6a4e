/*
 * Computes and displays each side's resource rate from a profile's tower-rate table, a time-based
 * multiplier and a kill bonus. Tower counts update when a fusion tower block is removed, and kill
 * counts update on each record event. Rates are recomputed on those events and also every five
 * seconds, so the time multiplier keeps advancing.
 */
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class ResourceRateTicker : ComponentBase2, ITickable, ITickableBase
{
    private int _enemyTowerCount;
    private int _playerTowerCount;
    private int _enemyKillCount;
    private int _playerKillCount;
    private float _timer;
    private EventBus _eventBus;
    private TargetAssignments _targetAssignments;
    private PlayerDataLoader _playerDataLoader;
    private DecayTimer _decayTimer;
    private NormalModeBattleStatsPresenter _statsPresenter;

    [Inject]
    internal EventBus TowerEvents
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
    internal TargetAssignments TowerState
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
    internal PlayerDataLoader ConfigProvider
    {
        private get
        {
            return _playerDataLoader;
        }
        set
        {
            _playerDataLoader = value;
        }
    }

    [Inject]
    internal DecayTimer MatchClock
    {
        private get
        {
            return _decayTimer;
        }
        set
        {
            _decayTimer = value;
        }
    }

    [Inject]
    internal NormalModeBattleStatsPresenter RateDisplay
    {
        private get
        {
            return _statsPresenter;
        }
        set
        {
            _statsPresenter = value;
        }
    }

    public void OnDependenciesInjected()
    {
        // Must run after injection, because it uses TowerEvents here and TowerState inside the
        // listeners.
        TowerEvents.AddBlockRemovedListener(OnTargetChanged);
        TowerEvents.AddRecordListener((PairChangedEvent changedEvent) =>
        {
            if (TowerState.IsSameSlotAsPlayer(TargetType.Player, changedEvent.playerId))
            {
                _playerKillCount++;
            }
            else
            {
                _enemyKillCount++;
            }
            UpdateRates();
        });
    }

    private void OnTargetChanged(TargetInfo info)
    {
        if (info.Type == TargetType.FusionTower)
        {
            CountTowers();
            UpdateRates();
        }
    }

    private void CountTowers()
    {
        // Only teams 0 and 1 are checked. The team the player is at sets the player count, and the
        // other team sets the enemy count.
        for (int team = 0; team < 2; team++)
        {
            int count = TowerState.CountOccupants(TargetType.FusionTower, team);
            if (TowerState.IsPlayerAt(team))
            {
                _playerTowerCount = count;
            }
            else
            {
                _enemyTowerCount = count;
            }
        }
    }

    public void Tick(float deltaSec)
    {
        _timer += deltaSec;
        // The timer is reset to zero rather than reduced, so any overshoot past five seconds is
        // dropped.
        if (_timer >= 5f)
        {
            UpdateRates();
            _timer = 0f;
        }
    }

    private void UpdateRates()
    {
        PlayerProfile profile = ConfigProvider.GetLoadedProfile();
        // Tower counts index the rate table directly, so the table needs an entry for every
        // possible count, starting with 0 before any tower event.
        float playerBaseRate = profile.GetTowerRates()[_playerTowerCount];
        float enemyBaseRate = profile.GetTowerRates()[_enemyTowerCount];
        // InverseLerp clamps to 0..1. With start 2 min, end 10 min and 360 s of game time,
        // progress is 0.5; with a max multiplier of 3, the multiplier is 0.5 × 2 + 1 = 2.
        float progress = Mathf.InverseLerp(profile.GetRateStartMinutes() * 60, profile.GetRateEndMinutes() * 60, MatchClock.GetGameTime());
        float multiplier = progress * (profile.GetMaxRateMultiplier() - 1f) + 1f;
        float playerBonus = GetKillBonus(_playerKillCount);
        float enemyBonus = GetKillBonus(_enemyKillCount);
        // The result is truncated toward zero: base 10 × 2 + bonus 1.5 shows as 21.
        int playerRate = (int)(playerBaseRate * multiplier + playerBonus);
        int enemyRate = (int)(enemyBaseRate * multiplier + enemyBonus);
        RateDisplay.SetCountLabels(playerRate, enemyRate);
    }

    private float GetKillBonus(int kills)
    {
        PlayerProfile profile = ConfigProvider.GetLoadedProfile();
        // Kills past the table's end reuse its last entry: 7 kills with 4 entries use index 3.
        int index = Mathf.Min(kills, profile.GetKillBonuses().Length - 1);
        float bonus = profile.GetKillBonuses()[index];
        return bonus;
    }
}
