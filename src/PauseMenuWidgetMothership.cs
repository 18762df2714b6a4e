/*
 * The pause menu of the mothership: it hands itself to the pause menu controller once its
 * dependencies are in and starts hidden. Its buttons (ButtonType through the signal chain) go to
 * the controller: QuitGame asks to confirm, Confirm quits and Cancel drops the question. Show
 * opens it with the question closed.
 */
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

internal sealed class PauseMenuWidgetMothership : MonoBehaviour, ComponentBase2, IPauseMenuWidget, IChainListener
{
    public enum MenuType
    {
        Mothership
    }

    public GameObject confirmQuitDialog;

    bool _isActive;

    [Inject]
    internal IPauseMenuController Controller { private get; set; }

    public void OnDependenciesInjected()
    {
        Controller.SetWidget(this);
        Hide();
    }

    public void Show(MenuType menuType)
    {
        _isActive = true;
        gameObject.SetActive(true);
        ShowConfirmQuitDialog(false);
    }

    public void Hide()
    {
        _isActive = false;
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void ShowConfirmQuitDialog(bool show)
    {
        confirmQuitDialog.SetActive(show);
    }

    public void Listen(object message)
    {
        if (message is ButtonType)
        {
            Controller.Clicked((ButtonType)message);
        }
    }
}
