/*
 * Keeps two multicast delegate lists and forwards each Notify call to every listener on the
 * matching list. Adding and removing listeners lock the instance, while the Notify methods invoke
 * whatever delegate each field holds at that moment.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

internal sealed class AnswerDispatcher
{
	/// <summary>
	/// This is read on each NotifyGameObject call and passed as the second argument, so it may be
	/// null.
	/// </summary>
	public GameObject TargetObject;

	/// <summary>
	/// Starting with an empty delegate lets the Notify methods invoke without a null check, even
	/// when no listeners are registered or all have been removed.
	/// </summary>
	private System.Action<GameObject, GameObject> gameObjectListeners = delegate { };

	private System.Action<Mothership.GhostCube> ghostCubeListeners = delegate { };

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddGameObjectListener(System.Action<GameObject, GameObject> listener)
	{
		this.gameObjectListeners += listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveGameObjectListener(System.Action<GameObject, GameObject> listener)
	{
		this.gameObjectListeners -= listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddGhostCubeListener(System.Action<Mothership.GhostCube> listener)
	{
		this.ghostCubeListeners += listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveGhostCubeListener(System.Action<Mothership.GhostCube> listener)
	{
		this.ghostCubeListeners -= listener;
	}

	public void NotifyGameObject(GameObject gameObject)
	{
		this.gameObjectListeners(gameObject, this.TargetObject);
	}

	public void NotifyGhostCube(Mothership.GhostCube ghostCube)
	{
		this.ghostCubeListeners(ghostCube);
	}
}
