/*
 * Shows a developer message on a label for displayTime seconds, then hides its GameObject. After
 * injection it registers itself with DevMessagePresenter, which then calls SetMessage.
 */
using UnityEngine;
using System.Collections;
using Svelto.IoC;

public class DevMessageView : MonoBehaviour, ComponentBase2
{
    [Inject] internal DevMessagePresenter Registry { private get; set; }
    
    public UILabel message;
    public float displayTime = 20;

    public void OnDependenciesInjected()
    {
        this.Registry.SetMessageView(this);
    }

    public void SetMessage(string newMessage)
    {
        this.message.text = newMessage;
        this.gameObject.SetActive(true);
        // Started after activation, because Unity cannot start a coroutine on an inactive object.
        StopAllCoroutines();
        StartCoroutine( this.HideAfterDelay() );
    }

    IEnumerator HideAfterDelay()
    {
        yield return new WaitForSeconds (displayTime);
        this.gameObject.SetActive(false);
    }
}
