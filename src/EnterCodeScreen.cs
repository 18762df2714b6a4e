/*
 * The screen where the player types a promo code or serial key. Start hands it to
 * CodeScreenController and hides it; its confirm button submits the typed code, and Confirm
 * shows that the code was redeemed.
 */
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

internal sealed class EnterCodeScreen : MonoBehaviour, IChainListener
{
    public UIInput codeInput;
    public GameObject confirmation;

    [Inject]
    internal CodeScreenController Controller { private get; set; }

    void Start()
    {
        Controller.CodeScreen = this;
        Hide();
    }

    public void Show()
    {
        codeInput.value = string.Empty;
        confirmation.SetActive(false);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public void Confirm()
    {
        confirmation.SetActive(true);
    }

    public void Listen(object message)
    {
        if (message is ButtonType && (ButtonType)message == ButtonType.Confirm)
        {
            Controller.SubmitCode(codeInput.value);
        }
    }
}
