/* Stand-in for PlayerIO's QuickConnect: the simple-user calls the code makes. */
namespace PlayerIOClient
{
    public sealed class QuickConnect
    {
        internal QuickConnect()
        {
        }

        public void SimpleRecoverPassword(string gameId, string usernameOrEmail, Callback successCallback, Callback<PlayerIOError> errorCallback)
        {
            PlayerIO.Run(() => GameServers.PlayerIOServer.RecoverPassword(gameId, usernameOrEmail), done =>
            {
                if (successCallback != null)
                {
                    successCallback();
                }
            }, errorCallback);
        }
    }
}
