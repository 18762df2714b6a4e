/*
 * The alignment rectifier part of a player's input message: whether a charge was started.
 */
internal sealed class AlignmentRectifierInput
{
    public bool charge;

    public AlignmentRectifierInput(bool charge)
    {
        this.charge = charge;
    }
}
