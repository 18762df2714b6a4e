/*
 * The controls of a computer-controlled machine, set by its mind: steering and forward from its
 * path, fire from its shooting. Its parts read them as they read a player's.
 */
using UnityEngine;

public sealed class AIInputWrapper : MonoBehaviour, IMachineControl
{
    public float horizontalAxis { get; set; }
    public float forwardAxis { get; set; }
    public bool moveUpwards { get; set; }
    public bool moveDown { get; set; }
    public float mouseX { get; set; }
    public float mouseY { get; set; }
    public float fire1 { get; set; }
    public float fire2 { get; set; }
    public bool pulseAR { get; set; }
    public bool toggleLight { get; set; }
}
