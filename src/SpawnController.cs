/// <summary>
/// Spawn points are set and fetched per team id; TowerSlot's last member, count, equals the number
/// of slots before it, 3.
/// </summary>
internal interface SpawnPointProvider
{
    void SetSpawningPoints(int teamId, SpawningPoint[] pts);
    SpawningPoint GetSpawningPoint(int team, bool lockSpawn);
}

internal enum TowerSlot
{
    top,
    mid,
    bot,
    count,
}
