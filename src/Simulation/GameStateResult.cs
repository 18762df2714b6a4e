/*
 * How a game ended for the player: quit, won or lost.
 */
namespace Simulation
{
    public enum GameStateResult
    {
        Quit,
        Won,
        Lost
    }
}
