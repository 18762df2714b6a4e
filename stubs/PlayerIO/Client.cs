/* Stand-in for PlayerIO's Client: an authenticated user and its multiplayer service. */
namespace PlayerIOClient
{
    public sealed class Client
    {
        readonly string connectUserId;
        readonly Multiplayer multiplayer;

        internal Client(string connectUserId)
        {
            this.connectUserId = connectUserId;
            multiplayer = new Multiplayer(this);
        }

        public string ConnectUserId
        {
            get { return connectUserId; }
        }

        public Multiplayer Multiplayer
        {
            get { return multiplayer; }
        }
    }
}
