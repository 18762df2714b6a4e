/*
 * Input component contract that receives a whole map of key codes to boolean states at once.
 */
using System.Collections.Generic;
using UnityEngine;

internal interface IKeyStateComponent : IInputComponent, Svelto.ES.Legacy.IComponent {
    void SetKeyStates(Dictionary<KeyCode, bool> keyStates);
}
