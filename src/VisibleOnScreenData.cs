/*
 * After injection, copies its serialized kinematic info into the injected manager, so the manager
 * holds the value of the last view that was injected.
 */
using Svelto.IoC;

sealed public class VisibleOnScreenData : UnityEngine.MonoBehaviour, ComponentBase2
{
   public ToggleKinematicInfo kinematicInfo;

   [Inject]
   public VisibleOnScreenManager visiblityManager { private get; set; }

   public void OnDependenciesInjected()
   {
      visiblityManager.kinematicInfo = kinematicInfo;
   }
}
