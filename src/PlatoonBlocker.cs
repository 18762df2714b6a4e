/*
 * The cover over the platoon panel, shown while the platoon presenter says the player may not
 * change the platoon.
 */
using Svelto.IoC;
using UnityEngine;

public class PlatoonBlocker : MonoBehaviour, IInjectable
{
    [Inject]
    internal PlatoonInvitePresenter Platoon { private get; set; }

    public void OnDependenciesInjected()
    {
        Platoon.SetPlatoonBlocker(this);
    }

    internal void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
