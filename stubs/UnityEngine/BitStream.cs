/* Stand-in for the engine's legacy BitStream: what state synchronization reads or writes. */
namespace UnityEngine
{
    public sealed class BitStream
    {
    }
}
