/*
 * The controls of another player's machine as the game server relays them: steering, forward,
 * up and down, the alignment rectifier pulse and the headlight toggle.
 */
using UnityEngine;

internal sealed class MachineInputWrapperRemoteClient : MonoBehaviour, IMachineControl
{
    public float horizontalAxis { get; set; }
    public float forwardAxis { get; set; }
    public bool moveUpwards { get; set; }
    public bool moveDown { get; set; }
    public bool pulseAR { get; set; }
    public bool toggleLight { get; set; }
    public float mouseX { get; set; }
    public float mouseY { get; set; }
    public float fire1 { get; set; }
    public float fire2 { get; set; }
}
