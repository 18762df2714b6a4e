/*
 * The alignment rectifier part of a player's input message: whether a charge was started.
 */
internal sealed class ayf
{
    public bool charge;

    public ayf(bool charge)
    {
        this.charge = charge;
    }
}
