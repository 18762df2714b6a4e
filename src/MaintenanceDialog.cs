/*
 * Dialog behaviour that shows body text and listens on a signal chain. When it receives
 * ButtonType.QuitGame it invokes the callback set through SetQuitCallback, and it ignores other
 * messages.
 */
using System;
using UnityEngine;
using Svelto.DataStructures;
using Svelto.SignalChain;

public sealed class MaintenanceDialog : MonoBehaviour, IChainListener
{
    public UILabel bodyText;

    void Awake()
    {
        if (bodyText == null)
            Debug.LogException(new Exception(StringResolver.ResolveString(85279695)));

        // The cursor is unlocked as soon as the dialog wakes.
        Screen.lockCursor = false;
    }

    internal void SetBodyText(string text)
    {
        bodyText.text = text;
    }
    
    public void Listen(object message)  
    {
        HandleInput(message);
    }

    void HandleInput(object message)
    {
        if (message is ButtonType)
        {
            var value = (ButtonType)message;
            if (value == ButtonType.QuitGame)
            {
                QuitGameAction();
            }
        }
    }

    /// <summary>
    /// Must be set before a QuitGame message arrives, because HandleInput invokes the callback
    /// without a null check.
    /// </summary>
    internal void SetQuitCallback(Action action)
    { 
        QuitGameAction = action;
    }

    Action QuitGameAction;
}
