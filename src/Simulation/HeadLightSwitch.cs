/*
 * Turns a vehicle's light, projector and lens flare on or off when the injected
 * HeadLightController calls back, and plays a sound on each switch. The callback is subscribed in
 * Start, dropped on disable, restored on re-enable, and can be forced either way through
 * SetVisible.
 */
using Fabric;

namespace Simulation
{
	using Svelto.IoC;
	using UnityEngine;

	public class HeadLightSwitch : MonoBehaviour
	{
		// Public.
		public Light light;
		public Projector projector;
		public LensFlare lensFlare;

		// Private.
		bool _setupDone;

		[Inject]
		internal HeadLightController VisibilityService
		{
			private get
			{
				return _visibilityService;
			}

			set
			{
				_visibilityService = value;
			}
		}
		// Backing field For VisibilityService
		private HeadLightController _visibilityService;

		void Start()
		{
			VisibilityService.SubscribeToLight(this, ChangeVisibilty);
			_setupDone = true;
		}

		/// <summary>
		/// OnEnable runs before Start on first activation, so the flag stops it from subscribing a
		/// second time alongside Start.
		/// </summary>
		void OnEnable()
		{
			if (_setupDone == true)
			{ VisibilityService.SubscribeToLight(this, ChangeVisibilty); }
		}

		void OnDisable()
		{
			if (_setupDone == true)
			{ VisibilityService.UnsubscribeFromLight(this, ChangeVisibilty); }
		}

		public void SetVisible(bool visible)
		{
			if (visible)
			{ VisibilityService.SubscribeToLight(this, ChangeVisibilty); }
			else
			{ VisibilityService.UnsubscribeFromLight(this, ChangeVisibilty); }
		}

		/// <summary>
		/// Each part is optional, and null ones are skipped.
		/// </summary>
		private void ChangeVisibilty(bool state)
		{
			if (light != null)
			{ light.enabled = state; }

			if (projector != null) 
			{ projector.enabled = state; }

			if (lensFlare != null) 
			{ lensFlare.enabled = state; }

			if (gameObject != null)
				EventManager.Instance.PostEvent(StringResolver.ResolveString(85246186), EventAction.PlaySound, null, gameObject);
		}
	}
}
