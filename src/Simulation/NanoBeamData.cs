/*
 * Hands the two audio event names and the respawn effect prefab to the injected ShotEffectSpawner
 * once, at Start, so injection must already have happened by then.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    public class NanoBeamData : MonoBehaviour
    {
        public string AudioCubeDestroyed = "Play_beam_Touched_Cube_Destroy";
        public string AudioCubeHealed = "Play_beam_Touched_Cube_Heal";
        public GameObject RespawnEffectPrefab;

        [Inject]
        internal ShotEffectSpawner DataSource { private get; set; }

        private void Start()
        {
            DataSource.Initialize(AudioCubeDestroyed, AudioCubeHealed, RespawnEffectPrefab);
        }
    }
}
