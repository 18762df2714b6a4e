/*
 * One frame of another player's controls as the game server relayed them, kept in that player's
 * input history for replay: steering, forward, up and down, the headlight toggle and the
 * alignment rectifier pulse. It reads as that player's machine controls; aim and fire are not
 * relayed and stay 0.
 */
internal sealed class Timeline : PlayerHistoryFrame, IMachineControl
{
    public float horizontalAxis { get; private set; }
    public float forwardAxis { get; private set; }
    public bool moveUpwards { get; private set; }
    public bool moveDown { get; private set; }
    public float mouseX { get { return 0f; } }
    public float mouseY { get { return 0f; } }
    public float fire1 { get { return 0f; } }
    public float fire2 { get { return 0f; } }
    public bool pulseAR { get; set; }
    public bool toggleLight { get; private set; }

    public void SetHorizontalAxis(float horizontal)
    {
        horizontalAxis = horizontal;
    }

    public void SetForwardAxis(float forward)
    {
        forwardAxis = forward;
    }

    public void SetMoveUpwards(bool up)
    {
        moveUpwards = up;
    }

    public void SetMoveDown(bool down)
    {
        moveDown = down;
    }

    public void SetToggleLight(bool light)
    {
        toggleLight = light;
    }
}
