/*
 * On click, broadcasts the configured cube category through a signal chain rooted at
 * listenerParent.
 */
using UnityEngine;

public sealed class UICubeCategoryButton : MonoBehaviour
{
	public Transform listenerParent;

	public CubeCategory cubeCategory = CubeCategory.Chassis;

	public void OnClick()
	{
		new Svelto.SignalChain.SignalChain(this.listenerParent).Broadcast(this.cubeCategory);
	}
}
