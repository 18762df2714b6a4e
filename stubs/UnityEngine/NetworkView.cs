/* Stand-in for the engine's legacy NetworkView: names a networked object by its view id and
   keeps what it observes and how; RPC goes to the game server stand-in through NetworkTransport. */
namespace UnityEngine
{
    public sealed class NetworkView : Behaviour
    {
        public NetworkViewID viewID { get; set; }

        public Component observed { get; set; }

        public NetworkStateSynchronization stateSynchronization { get; set; } = NetworkStateSynchronization.ReliableDeltaCompressed;

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            NetworkTransport.Send(this, name, mode, args);
        }
    }
}
