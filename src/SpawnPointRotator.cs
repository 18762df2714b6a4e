/*
 * Hands out each team's spawn points in rotation, with one index shared by all teams that starts
 * at 1.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class SpawnPointRotator : SpawnPointProvider
{
  public void SetSpawningPoints(int team, SpawningPoint[] points)
  {
    this.spawnPoints.Add(team, points);
  }

  public SpawningPoint GetSpawningPoint(int team, bool isRespawn)
  {
    // With three points the calls return indexes 1, 2, 0, 1 and so on.
    SpawningPoint point = this.spawnPoints[team][this.nextIndex % this.spawnPoints[team].Length];
    this.nextIndex = (this.nextIndex + 1) % this.spawnPoints[team].Length;
    return point;
  }

  System.Collections.Generic.Dictionary<int, SpawningPoint[]> spawnPoints = new System.Collections.Generic.Dictionary<int, SpawningPoint[]>();
  int nextIndex = 1;
}
