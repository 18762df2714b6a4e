/*
 * Provides healing code with this object's transform and a player ID; the ID stays -1 until the
 * injected MachineSetup reports a number through its progress listener.
 */
using Simulation;

using Svelto.ES.Legacy;
using Svelto.IoC;


using UnityEngine;

public class CurableLocalPlayer : MonoBehaviour, IInjectable, ICurable, IComponent
{
  Transform mTransform;

  [Inject]
  internal MachineSetup PlayerIdSource { private get; set; }

  int playerID = -1;

  void Awake()
  {
    mTransform = transform;
  }

  public void OnDependenciesInjected()
  {
    this.PlayerIdSource.AddProgressListener(delegate (int nr)
    {
      playerID = nr;
    });
  }

  public Transform GetTransform()
  {
    return mTransform;
  }

  public int GetPlayerId()
  {
    return playerID;
  }
}
