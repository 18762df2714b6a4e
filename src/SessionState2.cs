/*
 * What the client keeps of the server's data for the session: each loading service fills its
 * member the first time it runs and answers from it afterwards, until the member is cleared. The
 * members are grouped by the data they hold: the game tables and the player's own data here, the
 * garage robots, premium and cash, and battle settings in the other parts.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;

internal static partial class SessionState2
{
    // Game tables.
    public static Dictionary<CubeTypeID, CubeTypeStats> CachedCubeList;
    public static List<ValueSet> cubeListEntries;
    public static Dictionary<uint, ItemData> specialItems;
    public static List<LevelUpData> LevelTable;
    public static List<LevelUpData> _cachedLevelUpFromServer;
    public static Dictionary<uint, OverclockerLevelData> overclockerLevelDataCollection;
    public static Dictionary<uint, byte[]> ItemDataCache;

    // Tier data: one entry a tier in each list.
    public static List<float> tierDurations;
    public static List<uint> tierItemIds;
    public static List<uint> tierCounts;
    public static List<string> tierLabels;
    public static List<uint> tierLevels;

    // Requirements and configuration tables.
    public static FloatValue classicModeRequirement;
    public static FloatWrapper arenaRequirement;
    public static uint? leagueBattleParameter0;
    public static uint? leagueBattleParameter1;
    public static Dictionary<string, Hashtable> ProgressionTable;
    public static Dictionary<string, Hashtable> _cachedIncomeScaleFactor;
    public static float? _cachedIncomeScaleSell;

    // The player's own data.
    public static ClientSettings chatSettings;
    public static uint[] ironCubesInfo;
    public static uint[] walletBalance;
    public static Dictionary<uint, uint> inventory;
    public static Dictionary<uint, uint> acquiredCubes;
    public static Dictionary<uint, uint> pointsLookup;
    public static Dictionary<uint, uint> LoadedItems;
    public static bool? firstBattleFlag;
    public static object platoonWarStatus;
}
