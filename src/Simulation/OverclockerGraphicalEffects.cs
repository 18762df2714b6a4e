/*
 * Spawns a pooled level-up effect on a player and plays its sound whenever OverclockerLevelEvents
 * reports a level change. The prefab and sound name come from the last OverclockLevelUpEffectData
 * registered. Registering also preallocates ten instances in the injected pool, each set to
 * recycle itself. The handler is subscribed once dependencies are injected and removed when the
 * framework is destroyed.
 */
using System.Linq;
using Fabric;
using Svelto.Context;
using Svelto.IoC;
using UnityEngine;
using UnityEngine.Assertions;

namespace Simulation
{
	public class OverclockerGraphicalEffects : ComponentBase2, IWaitForFrameworkDestruction
	{
		//Used to get the effect from a given level up.
        OverclockLevelUpEffectData overclockLevelUpEffectData;

        [Inject]
        internal ITargetRegistry OverclockLevelQuery { private get; set; }

        [Inject]
        internal OverclockerLevelEvents OverclockEvents { private get; set; }

        [Inject]
        internal GameObjectPool EffectPool { private get; set; }

        [Inject]
        internal TargetTransformRegistry TransformProvider { private get; set; }

        [Inject]
        internal TargetIndexTable OverclockLevelProvider { private get; set; }

        public void OnDependenciesInjected()
        {
            OverclockEvents.LevelChanged += DoOnLevelUp;
        }

        public void OnFrameworkDestroyed()
        {
            OverclockEvents.LevelChanged -= DoOnLevelUp;
        }

        void DoOnLevelUp(int servID, uint level, OverclockerLevelData ocData)
        {
            // Only server IDs that have valid player level data get an effect.
            if (OverclockLevelQuery.IsValidLevelData(TargetType.Player, servID))
            {
                GameObject go = EffectPool.Use(overclockLevelUpEffectData.overclockEffectPrefab);

                // The server ID is translated to the player index that the transform registry is
                // keyed by.
                var playerIndex = OverclockLevelProvider.GetExtra(TargetType.Player, servID);

                // The effect is parented first and then given a zero local pose, so it sits at the
                // player's origin and follows the player.
                go.transform.parent = TransformProvider.Get(TargetType.Player, playerIndex);
                go.transform.localRotation = Quaternion.identity;
                go.transform.localPosition = Vector3.zero;
                go.SetActive(true);
                go.GetComponent<LevelUpEffect>().LevelUp();

				// The sound is posted against the player's GameObject rather than the effect
				// instance.
				EventManager.Instance.PostEvent(overclockLevelUpEffectData.audioEffectName, EventAction.PlaySound, null, go.transform.parent.gameObject);
            }
        }

        public void RegisterLevelUpEffectData(OverclockLevelUpEffectData newOverclockLevelUpEffectData)
        {
            overclockLevelUpEffectData = newOverclockLevelUpEffectData;

            // Each of the ten preallocated instances starts inactive and gets an
            // AutoRecycleBehaviour bound to the same pool.
            EffectPool.Preallocate(overclockLevelUpEffectData.overclockEffectPrefab, 10, (go) =>
            {
                go.SetActive(false);
                AutoRecycleBehaviour recycle = go.AddComponent<AutoRecycleBehaviour>();
                recycle.SetPool(EffectPool);
            });
        }
	}
}
