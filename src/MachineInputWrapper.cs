/*
 * The controls of the local player's machine: the character input the engines hand it each
 * frame, read as steering, forward, up and down, aim, fire, the alignment rectifier pulse and the
 * headlight toggle.
 */
using UnityEngine;

internal sealed class MachineInputWrapper : MonoBehaviour, IMachineControl, IAuthorityComponent
{
    public float horizontalAxis { get; private set; }
    public float forwardAxis { get; private set; }
    public bool moveUpwards { get; private set; }
    public bool moveDown { get; private set; }
    public float mouseX { get; private set; }
    public float mouseY { get; private set; }
    public float fire1 { get; private set; }
    public float fire2 { get; private set; }
    public bool pulseAR { get; set; }
    public bool toggleLight { get; private set; }

    public void HandleCharacterInput(InputCharacterData data)
    {
        horizontalAxis = data[CharacterInputAxis.HORIZONTAL];
        forwardAxis = data[CharacterInputAxis.VERTICAL];
        moveUpwards = data[CharacterInputAxis.JUMP] > 0f;
        moveDown = data[CharacterInputAxis.CROUCH] > 0f;
        mouseX = data[CharacterInputAxis.MOUSE_X];
        mouseY = data[CharacterInputAxis.MOUSE_Y];
        fire1 = data[CharacterInputAxis.FIRE_1];
        fire2 = data[CharacterInputAxis.FIRE_2];
        pulseAR = pulseAR || data[CharacterInputAxis.PULSE_AR] > 0f;
        toggleLight = data[CharacterInputAxis.TOGGLE_LIGHT] > 0f;
    }
}
