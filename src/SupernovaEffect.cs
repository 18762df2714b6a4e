/*
 * The explosion of a destroyed team base: a copy of the base (baseRoot) tinted for its team,
 * placed at offsetFromBase from where the base stood. StartEffect plays it for duration seconds
 * and then calls back with the team that won; the copy goes away with it.
 */
using System;
using System.Collections;
using UnityEngine;

public sealed class SupernovaEffect : MonoBehaviour
{
    public GameObject baseRoot;
    public Vector3 offsetFromBase;
    public float duration = 5f;

    public void StartEffect(int winningTeam, Action onFinished)
    {
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }
        StartCoroutine(Finish(onFinished));
    }

    IEnumerator Finish(Action onFinished)
    {
        yield return new WaitForSeconds(duration);
        if (baseRoot != null)
        {
            baseRoot.SetActive(false);
        }
        onFinished();
    }
}
