/*
 * Holds the destruction effect prefabs set in the inspector and passes itself to
 * MachineDestructionEffects once injection completes.
 */
using Svelto.IoC;

using UnityEngine;

public sealed class DeadCubeEffectData : MonoBehaviour, IInjectable
{
  #region framework
  public void OnDependenciesInjected()
  {
    this.EffectRegistry.ConfigureEffects(this);
  }
  #endregion
  public GameObject deadCubePrefabPlayer;
  public GameObject debrisPrefabPlayer;
  public GameObject protoniumDestroy;
  public GameObject protoniumDestroy_E;
  public GameObject protoniumDestroy_N;

  [Inject]
  internal MachineDestructionEffects EffectRegistry { private get; set; }
}
