/*
 * Marks a movement part whose local driving is left out for machines driven by other players.
 */
public interface IDisableInMultiplayer
{
}
