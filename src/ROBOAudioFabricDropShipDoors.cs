/*
 * Posts Fabric sound events on this GameObject for the drop-ship landing: opening plays the open
 * sound and starts the landing-lights loop, and closing plays the close sound.
 */
using UnityEngine;
using Fabric;

public class ROBOAudioFabricDropShipDoors : MonoBehaviour
{
	private void OpenLandingLights()
	{
		EventManager.Instance.PostEvent (ROB0vars.Sounds.main.DropShipLanding_open_ID, EventAction.PlaySound, null, gameObject);
		EventManager.Instance.PostEvent (ROB0vars.Sounds.main.DropShipLandingLightsOn_loopID, EventAction.PlaySound, null, gameObject);
	}

	private void CloseLandingLights()
	{
		EventManager.Instance.PostEvent (ROB0vars.Sounds.main.DropShipLanding_close_ID, EventAction.PlaySound, null, gameObject);
		// Stops the same loop event that OpenLandingLights started, using the same ID and
		// GameObject.
		EventManager.Instance.PostEvent (ROB0vars.Sounds.main.DropShipLandingLightsOn_loopID, EventAction.StopSound, null, gameObject);
	}
}
