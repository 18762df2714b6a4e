/*
 * On Start, hands the assigned explosion prefab to the injected view's lgm field; injection must
 * happen first.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class MachineTeleportData : MonoBehaviour
{
	public GameObject ExplosionPrefab;

	private MachineTeleportView _view;

	[Inject]
	internal MachineTeleportView View
	{
		private get
		{
			return _view;
		}
		set
		{
			_view = value;
		}
	}

	private void Start()
	{
		View.lgm = ExplosionPrefab;
	}
}
