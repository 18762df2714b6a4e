/* Stand-in for PlayerIO's ServerEndpoint: the address and port of a server, kept as given. */
namespace PlayerIOClient
{
    public sealed class ServerEndpoint
    {
        readonly string address;
        readonly int port;

        public ServerEndpoint(string address, int port)
        {
            this.address = address;
            this.port = port;
        }

        public override string ToString()
        {
            return address + ":" + port;
        }
    }
}
