/*
 * Passes character input on to every registered listener; the delegate starts as a no-op, so
 * HandleCharacterInput works even with no listeners.
 */
using System;

using Svelto.ES.Legacy;

sealed class InputCharacterObserver : IAuthorityComponent, IInputCharacterObserver, IInputComponent, IComponent
{
    Action<InputCharacterData> _onCharacterInput = data => { };

    public void AddCharacterListener(Action<InputCharacterData> listener)
    {
        _onCharacterInput += listener;
    }

    public void RemoveCharacterListener(Action<InputCharacterData> listener)
    {
        // Removing every added listener leaves only the no-op, so calls stay valid.
        _onCharacterInput -= listener;
    }

    public void HandleCharacterInput(InputCharacterData data)
    {
        _onCharacterInput(data);
    }
}
