/*
 * Close hides the assigned parent GameObject without destroying it.
 */
using UnityEngine;

public class CloseWindowOnClick : MonoBehaviour {

	public GameObject parent;

	public void Close()
	{
		parent.SetActive (false);
	}
}
