/*
 * Hides a machine's renderers when its player data arrives on the injected event bus, plays a
 * pooled spawn effect at the machine, and shows the renderers again once the effect reports it is
 * done. Configure must run before any event arrives, since it supplies the prefab and sound and
 * preallocates the pooled effects. The listeners are added after injection and removed when the
 * framework is destroyed.
 */
namespace Simulation
{
	using Fabric;
	using Svelto.IoC;
	using UnityEngine;
	using Svelto.Context;

	public class MachineSpawnEffect : ComponentBase2, IWaitForFrameworkDestruction
	{
		// Private.
		private GameObject _effectPrefab;
		private string _sound;

		[Inject]
		internal EventBus EffectEvents
		{
			private get { return _effectEvents; }
			set { _effectEvents = value; }
		}
		private EventBus _effectEvents;

		[Inject]
		internal GameObjectPool EffectPool
		{
			private get { return _effectPool; }
			set { _effectPool = value; }
		}
		private GameObjectPool _effectPool;

		public void OnDependenciesInjected()
		{
			EffectEvents.AddStatusListener
			(new System.Action<CubeViewInfo>(LocalPlayerDataAdded));

			EffectEvents.AddItemListener
			(new System.Action<CubeViewInfo>(LocalPlayerDataAdded));
		}

		private void LocalPlayerDataAdded(CubeViewInfo cubeViewInfo)
		{
			// The effect is placed at the world centre of mass of the rigidbody from the first
			// kart setup entry.
			Rigidbody owner = cubeViewInfo.playerState.playerKartSetupRef[0].rigidbody;

			ToggleRenderers(false, cubeViewInfo.playerState.playerRenderers);

			// Spawn the visual effects.
			GameObject effect = EffectPool.Use(_effectPrefab, null, SetupRecycleEffect);
			effect.SetActive(true);
			effect.transform.position = owner.worldCenterOfMass;
			SpawnEffectController spawnEffect = effect.GetComponent<SpawnEffectController>();
			// The effect size is the spawn zone diameter, so a radius of 3 gives 6, and the
			// callback makes the machine visible again.
			spawnEffect.StartSpawnEffect(cubeViewInfo.playerState.playerSpawnZoneRef.radius * 2, () => {ToggleRenderers(true, cubeViewInfo.playerState.playerRenderers);});
			EventManager.Instance.PostEvent(_sound, EventAction.PlaySound, null, effect);
		}

		private void ToggleRenderers(bool toggle, Renderer[] renderers)
		{
			// Toggle the player's visuals.
			for (int count = 0; count < renderers.Length; count++)
			{
				renderers[count].enabled = toggle;
			}
		}

		internal void Configure(GameObject effectPrefab, string sound)
		{
			// Preallocate some 'special-needing-actions-after-recycling' prefabs
			_effectPrefab = effectPrefab;
			EffectPool.Preallocate(_effectPrefab, 10, SetupRecycleEffect);

			_sound = sound;
		}

		/// <summary>
		/// Runs on each newly made pooled effect. The effect starts inactive, which is why it is
		/// activated after Use, and it gets an AutoRecycleBehaviour tied to this pool.
		/// </summary>
		private void SetupRecycleEffect(GameObject effect)
		{
			effect.SetActive(false);
			AutoRecycleBehaviour recycle = effect.AddComponent<AutoRecycleBehaviour>();
			recycle.SetPool(EffectPool); // This is where the GameObjectPool is set.
		}

		public void OnFrameworkDestroyed()
		{
			EffectEvents.RemoveStatusListener
			(new System.Action<CubeViewInfo>(LocalPlayerDataAdded));

			EffectEvents.RemoveItemListener
			(new System.Action<CubeViewInfo>(LocalPlayerDataAdded));
		}
	}
}
