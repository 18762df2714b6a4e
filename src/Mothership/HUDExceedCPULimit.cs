/*
 * Plays the "CPU Limit Exceeded" animation and the workshop warning sound each time
 * CubePlacementController signals not-ready. The listener is added in Start and removed in
 * OnDestroy.
 */
using UnityEngine;

namespace Mothership
{
public sealed class HUDExceedCPULimit : MonoBehaviour
{
	private Animation _animation;
	private CubePlacementController _gridDataService;

	[Svelto.IoC.Inject]
	internal CubePlacementController GridDataService
	{
		private get { return _gridDataService; }
		set { _gridDataService = value; }
	}

	void Start ()
	{
		// Cached before registering, because PlayAnimation uses it.
		_animation = GetComponent<Animation>();
		GridDataService.AddNotReadyListener(PlayAnimation);
	}
	
	void OnDestroy()
	{
		GridDataService.RemoveNotReadyListener(PlayAnimation);
	}
	void PlayAnimation()
	{
		_animation.Play("CPU Limit Exceeded");
		Fabric.EventManager.Instance.PostEvent("WARN_WorkshopCPUlimit", Fabric.EventAction.PlaySound);
	}
}
}
