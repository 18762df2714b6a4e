/*
 * Sits on the scene's audio object with its music, effects and master groups, and hands them to
 * the context's volume setter once its dependencies are in, so that the saved volumes apply.
 */
using Fabric;
using Svelto.IoC;
using UnityEngine;

internal sealed class AudioGroupVolumes : MonoBehaviour, ComponentBase2
{
    public GroupComponent musicGroup;
    public GroupComponent effectsGroup;
    public GroupComponent masterGroup;

    [Inject]
    internal IVolumeSetter VolumeSetter { private get; set; }

    public void OnDependenciesInjected()
    {
        VolumeSetter.InitializeAndSet(musicGroup, effectsGroup, masterGroup);
    }
}
