/*
 * The battle's resource rates as the server configures them: the rate for each number of towers
 * held, the bonus for each kill count, the minutes of the match between which the rate multiplier
 * grows, and the multiplier it grows to.
 */
internal sealed class PlayerProfile
{
    private readonly float[] _towerRates;
    private readonly float[] _killBonuses;
    private readonly int _rateStartMinutes;
    private readonly int _rateEndMinutes;
    private readonly float _maxRateMultiplier;

    public PlayerProfile(float[] towerRates, float[] killBonuses, int rateStartMinutes, int rateEndMinutes, float maxRateMultiplier)
    {
        _towerRates = towerRates;
        _killBonuses = killBonuses;
        _rateStartMinutes = rateStartMinutes;
        _rateEndMinutes = rateEndMinutes;
        _maxRateMultiplier = maxRateMultiplier;
    }

    public float[] GetTowerRates()
    {
        return _towerRates;
    }

    public float[] GetKillBonuses()
    {
        return _killBonuses;
    }

    public int GetRateStartMinutes()
    {
        return _rateStartMinutes;
    }

    public int GetRateEndMinutes()
    {
        return _rateEndMinutes;
    }

    public float GetMaxRateMultiplier()
    {
        return _maxRateMultiplier;
    }
}
