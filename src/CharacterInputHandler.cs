/*
 * Relays character input to its listeners: callers add or remove actions, and HandleCharacterInput
 * passes each InputCharacterData to all of them.
 */
using System;
using Svelto.Context;
using Svelto.ES.Legacy;
using UnityEngine;

internal sealed class CharacterInputHandler : IAuthorityComponent, IInputListener, IInputComponent, IComponent
{
    public CharacterInputHandler()
    {
    }
    
    public void AddCharacterInputHandler(Action<InputCharacterData> listener)
    {
        _inputEvent += listener;
    }
    
    public void RemoveCharacterInputHandler(Action<InputCharacterData> listener)
    {
        _inputEvent -= listener;
    }
    
    public void HandleCharacterInput(InputCharacterData inputData)
    {
        _inputEvent(inputData);
    }
    
    /// <summary>
    /// Starts as an empty delegate, so HandleCharacterInput does nothing when no listener is added.
    /// </summary>
    private Action<InputCharacterData> _inputEvent = delegate { };
}
