/* Stand-in for the engine's legacy NetworkPlayer: one peer of a connection. */
namespace UnityEngine
{
    public struct NetworkPlayer
    {
        public string guid { get; internal set; }
    }
}
