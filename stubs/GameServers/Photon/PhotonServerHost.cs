/* Stand-in for the machine that runs the game's Photon server applications: in this process, no
 * sockets. An application is reached by the name the client connects with (the server address
 * is not looked at); a name nobody registered refuses the connection. The social server and the
 * web-services server run from the start under the names their clients connect with
 * (PhotonLobbyConnection, WebServicesLobbyClient). */
using System;
using System.Collections.Generic;

namespace GameServers
{
    public static class PhotonServerHost
    {
        internal static readonly object Sync = new object();
        private static readonly Dictionary<string, PhotonApplication> applications = new Dictionary<string, PhotonApplication>
        {
            { "SocialServer", new SocialServer() },
            { "WebServicesServer", new WebServicesServer() },
        };

        /// <summary>
        /// Serves the application under that name from now on (a new instance replaces the old).
        /// </summary>
        public static void Register(string applicationName, PhotonApplication application)
        {
            lock (Sync)
            {
                applications[applicationName] = application;
            }
        }

        /// <summary>
        /// Opens a connection to the named application, which sends back through deliver
        /// (OperationResponse and EventData); null when no application has that name.
        /// </summary>
        public static PhotonConnection Connect(string serverAddress, string applicationName, Action<object> deliver)
        {
            lock (Sync)
            {
                PhotonApplication application;
                if (applicationName == null || !applications.TryGetValue(applicationName, out application))
                {
                    return null;
                }
                return application.Open(deliver);
            }
        }
    }
}
