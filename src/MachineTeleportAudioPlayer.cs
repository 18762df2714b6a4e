/*
 * Implements IMachineTeleportAudio with no effect: PlayAudio yields nothing and the other two
 * methods have empty bodies.
 */
using System.Collections;
using UnityEngine;

internal sealed class MachineTeleportAudioPlayer : IMachineTeleportAudio
{
    public IEnumerator PlayAudio(float delay, bool play, int soundIndex, GameObject machine)
    {
        yield break;
    }

    public void PlayDamagedCubeAudio(GameObject machine)
    {
    }

    public void PlayExplodeRobotSound(GameObject machine)
    {
    }
}
