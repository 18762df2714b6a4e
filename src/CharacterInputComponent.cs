/*
 * Keeps all character-input handlers in one multicast delegate and passes each InputCharacterData
 * to every one of them. Adding and removing handlers lock the instance.
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.ES.Legacy;

internal sealed class CharacterInputComponent : IAuthorityComponent, IInputCharacterRegistrar, IInputComponent, IComponent
{
    /// <summary>
    /// The no-op starting delegate keeps this field non-null, so HandleCharacterInput can be called
    /// before any handler is registered.
    /// </summary>
    private Action<InputCharacterData> _onCharacterInput = delegate { };

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCharacterInputHandler(Action<InputCharacterData> handler)
    {
        _onCharacterInput += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCharacterInputHandler(Action<InputCharacterData> handler)
    {
        _onCharacterInput -= handler;
    }

    public void HandleCharacterInput(InputCharacterData data)
    {
        _onCharacterInput(data);
    }
}
