/*
 * Closes a dialog: when the signal chain delivers either the GetGCYes or the GetGCNo button value,
 * the assigned panel's GameObject is deactivated; any other value, including objects that are not
 * ButtonType, is ignored.
 */
using System;
using UnityEngine;
using Svelto.SignalChain;

public sealed class AddGCDiag : MonoBehaviour, IChainListener
{
    public UIPanel  panel;

    private void Start()
    {
       
    }

    public void Listen(object value)
    {
        if(value is ButtonType)
        {
            ButtonType buttonClick = (ButtonType)value;
            
           if (buttonClick.Equals(ButtonType.GetGCYes))
           {
               panel.gameObject.SetActive(false);
           }

            if (buttonClick.Equals(ButtonType.GetGCNo))
            {
                panel.gameObject.SetActive(false);
            }        
        }

    }
}
