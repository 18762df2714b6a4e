/*
 * NGUI input field whose selection, by Select or a click, toggles chat on the injected
 * ChatController before normal input handling; Deselect also clears UICamera's selection.
 */
using UnityEngine;
using Svelto.IoC;

public class ChatInput : UIInput 
{ 
    [Inject]
    internal ChatController ChatService { private get; set; }
    public void Select() 
    {
        OnSelect(true);
    }

    public void Deselect() 
    {
        UICamera.selectedObject = null;
        OnSelect(false);
    }

    protected override void OnSelect(bool isSelected) 
    {
        if (isSelected) 
        {
            ChatService.ToggleChat();
        }
        base.OnSelect(isSelected);
    }
}
