/*
 * A place of the battle map where machines of a team spawn, and whether it is meant for megabots
 * and lies outside the team's fusion shield. The first point of each team hands the team's
 * points to the spawn point provider.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class SpawningPoint : MonoBehaviour, ComponentBase2
{
    public int team;
    public bool megabotSpawnPoint;
    public bool isOutsideFusionShield;

    [Inject]
    internal SpawnPointProvider SpawnPoints { private get; set; }

    public void OnDependenciesInjected()
    {
        List<SpawningPoint> teamPoints = new List<SpawningPoint>();
        foreach (SpawningPoint point in FindObjectsOfType<SpawningPoint>())
        {
            if (point.team == team)
            {
                teamPoints.Add(point);
            }
        }
        if (teamPoints[0] == this)
        {
            SpawnPoints.SetSpawningPoints(team, teamPoints.ToArray());
        }
    }
}
