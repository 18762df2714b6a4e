/*
 * Posts the configured Fabric event as a play action on this object when it starts.
 */
using UnityEngine;

public class ROBOAudioFabricAmbTriggerSpotfx : MonoBehaviour
{
	public string AudioFabricEvent = string.Empty;


	// Use this for initialization
	void Start ()
	{
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent, Fabric.EventAction.PlaySound, null, gameObject);
	}
	

}
