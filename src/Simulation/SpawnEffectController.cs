/*
 * The effect shown where a machine spawns: StartSpawnEffect sizes it to the spawn zone, plays it
 * for duration seconds and then calls back, so that the machine shows again.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Simulation
{
    public sealed class SpawnEffectController : MonoBehaviour
    {
        public float duration = 1.5f;

        public void StartSpawnEffect(float size, Action onFinished)
        {
            transform.localScale = Vector3.one * size;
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
            onFinished();
        }
    }
}
