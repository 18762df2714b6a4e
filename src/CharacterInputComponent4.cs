/*
 * Passes each character input on to any number of subscribed handlers.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

class CharacterInputComponent4 : IAuthorityComponent, IInputListener, IInputComponent, Svelto.ES.Legacy.IComponent
{
    /// <summary>
    /// Starting from an empty delegate keeps HandleCharacterInput from calling null when no handler
    /// is subscribed or all have been removed.
    /// </summary>
    private Action<InputCharacterData> onHandleCharacterInput = delegate { };

    /// <summary>
    /// Synchronized locks the instance, so concurrent adds and removes run one at a time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCharacterInputHandler(Action<InputCharacterData> handler)
    {
        onHandleCharacterInput += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCharacterInputHandler(Action<InputCharacterData> handler)
    {
        onHandleCharacterInput -= handler;
    }

    public void HandleCharacterInput(InputCharacterData input)
    {
        onHandleCharacterInput(input);
    }
}
