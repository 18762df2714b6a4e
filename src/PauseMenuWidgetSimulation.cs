/*
 * The pause menu of a battle: it hands itself to the battle's pause menu controller once its
 * dependencies are in and starts hidden. It opens in the kind of the battle (the buttons each kind
 * offers: leave, teleport, surrender) and its buttons (ButtonType through the signal chain) go to
 * the controller; QuitGame asks to confirm first in every kind, and the question's Confirm and
 * Cancel go to the controller (its way out of the battle, and back to it).
 */
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

internal sealed class PauseMenuWidgetSimulation : MonoBehaviour, ComponentBase2, IPauseMenuWidget, IChainListener
{
    public enum MenuType
    {
        BattleMode,
        ClassicMode,
        Spectator,
        PitMode,
        TestMode
    }

    public GameObject confirmQuitDialog;

    bool _isActive;

    [Inject]
    internal IPauseMenuController Controller { private get; set; }

    public MenuType menuType { get; private set; }

    public void OnDependenciesInjected()
    {
        Controller.SetWidget(this);
        Hide();
    }

    public void Show(MenuType type)
    {
        menuType = type;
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
        if (confirmQuitDialog != null)
        {
            confirmQuitDialog.SetActive(show);
        }
    }

    public void Listen(object message)
    {
        if (message is ButtonType)
        {
            if ((ButtonType)message == ButtonType.QuitGame)
            {
                ShowConfirmQuitDialog(true);
            }
            Controller.Clicked((ButtonType)message);
        }
    }
}
