/*
 * The team effect of a fusion tower: the ally effect shows while the local player's team holds
 * the tower, the enemy effect otherwise. ChangeTeam switches them and then calls back.
 */
using System;
using UnityEngine;

public sealed class FusionTowerEffect : MonoBehaviour
{
    public GameObject allyEffect;
    public GameObject enemyEffect;

    public void ChangeTeam(bool isPlayerTeam, Action onChanged)
    {
        if (allyEffect != null)
        {
            allyEffect.SetActive(isPlayerTeam);
        }
        if (enemyEffect != null)
        {
            enemyEffect.SetActive(!isPlayerTeam);
        }
        onChanged();
    }
}
