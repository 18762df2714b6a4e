/*
 * Switches Fabric ambient events as objects enter or leave this trigger. Entry by an object
 * carrying CharacterMotorEx plays the start event and stops the stop event. Any exit, without that
 * check, does the reverse and also stops the fade-out event.
 */
using UnityEngine;

public class ROBOAudioFabricAmbTrigger : MonoBehaviour
{

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.GetComponent<CharacterMotorEx>() != null)
		{
			Utility.Console.Log("AmbientAreaTrigger.OnTriggerEnter");
			Fabric.EventManager.Instance.PostEvent("mus_lab_level_ambient_start", Fabric.EventAction.PlaySound, null, gameObject);
			Fabric.EventManager.Instance.PostEvent("mus_lab_level_ambient_stop", Fabric.EventAction.StopSound, null, gameObject);
		}
	}
	
	
	void OnTriggerExit(Collider other)
	{
		Utility.Console.Log("AmbientAreaTrigger.OnTriggerExit");
		Fabric.EventManager.Instance.PostEvent("mus_lab_level_ambient_stop", Fabric.EventAction.PlaySound, null, gameObject);
		Fabric.EventManager.Instance.PostEvent("mus_lab_level_ambient_start", Fabric.EventAction.StopSound, null, gameObject);
		Fabric.EventManager.Instance.PostEvent("ambience_fade_out", Fabric.EventAction.StopSound, null, gameObject);
	}
}
