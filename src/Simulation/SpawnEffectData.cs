/*
 * Passes the prefab and audio event name set in the Inspector to the injected spawn-effect object
 * when the component starts.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    public class SpawnEffectData : MonoBehaviour
    {
        public GameObject    spawnEffectPrefab;
        public string        spawnAudioEffect;

        [Inject]
        internal MachineSpawnEffect EffectSpawner { private get; set; }

        void Start()
        {
            EffectSpawner.Configure(spawnEffectPrefab, spawnAudioEffect);
        }
    }
}
