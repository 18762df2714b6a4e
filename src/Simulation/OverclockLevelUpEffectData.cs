/*
 * Holds the level-up effect prefab and sound event name, and registers itself on Start with
 * OverclockerGraphicalEffects, which pools the prefab and uses both on each level-up.
 */
using Fabric;
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
	public class OverclockLevelUpEffectData : MonoBehaviour
	{
        public GameObject   overclockEffectPrefab;
		public string		audioEffectName; 

		[Inject]
        internal OverclockerGraphicalEffects OverclockerEffects { private get; set; }

        void Start()
        {
            if (OverclockerEffects != null)
                OverclockerEffects.RegisterLevelUpEffectData(this);
        }
	}
}
