/*
 * The three values of the player's progression entry in the server's configuration table, in
 * the order the premium timer reads them: rank, score and bonus.
 */
internal sealed class ProgressionData
{
    public int Value1;

    public int Value2;

    public int Value3;
}
