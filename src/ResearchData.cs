/*
 * The income scales the server configures for selling: the factor a cube's price is scaled by.
 */
internal sealed class ResearchData
{
    public float scaleSell;
}
