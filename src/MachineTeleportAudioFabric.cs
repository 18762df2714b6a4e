/*
 * After the given delay, posts one resolved Fabric event on the given object. One event plays when
 * teleporting has finished; otherwise there is none for a single ship, one for up to ten ships and
 * another for more than ten. The damaged-cube and explode methods post their events immediately,
 * with no delay.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable 1591 //shuts up "no xml comment" warning

public sealed class MachineTeleportAudioFabric : IMachineTeleportAudio
{
	public IEnumerator PlayAudio(float delayBeforePlayingVanillinSound, bool hasFinishedTeleporting, int shipsTeleporting, GameObject gameObject)
	{
		yield return new WaitForSeconds(delayBeforePlayingVanillinSound);
		if (hasFinishedTeleporting)
		{
			Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85280412), Fabric.EventAction.PlaySound, null, gameObject);
		}
		else
		{
			if (shipsTeleporting == 1)
			{
				// Counts of zero or below skip this exit and fall into the up-to-ten branch.
				yield break;
			}
			if (shipsTeleporting <= 10)
			{
				Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85280424), Fabric.EventAction.PlaySound, null, gameObject);
			}
			else
			{
				Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85279096), Fabric.EventAction.PlaySound, null, gameObject);
			}
		}
	}

	public void PlayDamagedCubeAudio(GameObject gameObject)
	{
		Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85278984), Fabric.EventAction.PlaySound, null, gameObject);
	}

	public void PlayExplodeRobotSound(GameObject gameObject)
	{
		Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85279192), Fabric.EventAction.PlaySound, null, gameObject);
	}
}
