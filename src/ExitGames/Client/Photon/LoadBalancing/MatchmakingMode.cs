/*
 * Byte matchmaking modes numbered from zero: fill room, serial or random.
 */
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum MatchmakingMode : byte
    {
        FillRoom,
        SerialMatching,
        RandomMatching
    }
}
