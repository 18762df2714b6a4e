/* Stand-in for the engine's Ping: there is no network, so a ping never finishes and its time
   stays -1. */
namespace UnityEngine
{
    public sealed class Ping
    {
        public Ping(string address)
        {
            ip = address;
        }

        public string ip { get; private set; }

        public bool isDone
        {
            get { return false; }
        }
    }
}
