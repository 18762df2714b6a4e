/*
 * Contracts used by machine sync: BitStream receive and send for the two sides, a settable
 * grounded flag, an updater driven by Tick and FixedTick with a settable ping, and teleport audio
 * whose PlayAudio returns an IEnumerator.
 */
using System.Collections;
using UnityEngine;

public interface IMachineSyncClient
{
    void ReceiveData(BitStream data);
}

public interface IMachineSyncServer
{
    void SendData(BitStream data);
}

public interface IIsGrounded
{
    bool isGrounded { get; set; }
}

public interface IMachineUpdater
{
    float GetCurrentTime();
    void SetPing(float ping);
    void FixedTick(float deltaTime);
    void Tick(float deltaTime);
    void OnEnable();
}

public interface IMachineTeleportAudio
{
    IEnumerator PlayAudio(float delay, bool loop, int index, GameObject target);
    void PlayDamagedCubeAudio(GameObject cube);
    void PlayExplodeRobotSound(GameObject robot);
}
