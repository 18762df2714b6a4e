/*
 * Holds the results of one match as private fields exposed through getter methods, plus two
 * derived helpers. The parameterless constructor zeroes the counters and creates empty tag and
 * player lists. The full constructor sets everything it takes but never touches gold, score,
 * streak or ping, which stay 0. Lists are stored and returned by reference, so changes made
 * through a getter show up in this object and in the list the caller passed in.
 */
using System.Collections.Generic;

internal sealed class MatchResultData
{
    private ResultType _result;
    private uint _matchId;
    private bool _isRanked;
    private bool _isHost;
    private uint _kills;
    private uint _deaths;
    private uint _assists;
    private uint _damage;
    private uint _healing;
    private uint _captures;
    private uint _experience;
    private uint _gold;
    private uint _score;
    private uint _streak;
    private uint _rank;
    private uint _bonus;
    private float _duration;
    private uint _level;
    private uint _tokens;
    private uint _ping;
    private List<string> _tags;
    private List<MachineTagInfo> _players;
    private uint _wave;
    private uint _turns;
    private uint _lives;
    private GameModeType _mode;

    /// <summary>
    /// The result, match id, ranked flag, wave, turns, lives and mode are not set here and keep
    /// their type defaults.
    /// </summary>
    public MatchResultData()
    {
        _kills = 0;
        _deaths = 0;
        _assists = 0;
        _damage = 0;
        _healing = 0;
        _captures = 0;
        _gold = 0;
        _score = 0;
        _streak = 0;
        _rank = 0;
        _bonus = 0;
        _level = 0;
        _tokens = 0;
        _duration = 0f;
        _experience = 0;
        _ping = 0;
        _isHost = false;
        _tags = new List<string>();
        _players = new List<MachineTagInfo>();
    }

    public MatchResultData(ResultType result, uint matchId, bool isRanked, uint kills, uint deaths, uint assists,
                           uint captures, uint rank, uint damage, uint healing, uint level, uint tokens, uint bonus,
                           float duration, uint experience, bool isHost, List<string> tags, List<MachineTagInfo> players,
                           uint turns, uint wave, uint lives, GameModeType mode)
    {
        _result = result;
        _matchId = matchId;
        _isRanked = isRanked;
        _isHost = isHost;
        _kills = kills;
        _deaths = deaths;
        _assists = assists;
        _captures = captures;
        _rank = rank;
        _damage = damage;
        _healing = healing;
        _level = level;
        _tokens = tokens;
        _bonus = bonus;
        _duration = duration;
        _experience = experience;
        // Null lists are stored as given. SumPlayerValues checks for null, but GetTags and
        // GetPlayers return the lists unchanged.
        _tags = tags;
        _players = players;
        _turns = turns;
        _wave = wave;
        _lives = lives;
        _mode = mode;
    }

    public ResultType GetResult() { return _result; }

    public uint GetMatchId() { return _matchId; }

    public bool GetIsRanked() { return _isRanked; }

    public bool GetIsHost() { return _isHost; }

    public uint GetKills() { return _kills; }

    public uint GetDeaths() { return _deaths; }

    public uint GetAssists() { return _assists; }

    public uint GetDamage() { return _damage; }

    public uint GetHealing() { return _healing; }

    public uint GetCaptures() { return _captures; }

    public uint GetExperience() { return _experience; }

    public uint GetGold() { return _gold; }

    public uint GetScore() { return _score; }

    public uint GetStreak() { return _streak; }

    public uint GetRank() { return _rank; }

    public uint GetBonus() { return _bonus; }

    public float GetDuration() { return _duration; }

    public uint GetLevel() { return _level; }

    public uint GetTokens() { return _tokens; }

    public uint GetPing() { return _ping; }

    public List<string> GetTags() { return _tags; }

    public List<MachineTagInfo> GetPlayers() { return _players; }

    public uint GetWave() { return _wave; }

    public uint GetTurns() { return _turns; }

    public uint GetLives() { return _lives; }

    public GameModeType GetMode() { return _mode; }

    public uint SumPlayerValues()
    {
        // Adds up each player's identifier, and a null or empty list gives 0. For example,
        // identifiers 3 and 5 give 8.
        uint total = 0;

        if (GetPlayers() != null)
        {
            for (int i = 0; i < GetPlayers().Count; i++)
                total += GetPlayers()[i].GetIdentifier();
        }

        return total;
    }

    /// <summary>
    /// Returns the same value as GetMatchId.
    /// </summary>
    public uint GetPrimaryMatchId()
    {
        return GetMatchId();
    }
}
