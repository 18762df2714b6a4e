/* Stand-in of the service that answers the player's favourites list (RemoteFlagList's flags):
   the names kept in the user's store, as the count and then each name. */
using System.Collections.Generic;

namespace GameServers
{
    internal static class FavoritesServices
    {
        internal const string Favorites = "favorites";

        internal static void Register()
        {
            MessageRouter.Add("LoadFavorites", call =>
            {
                List<string> favorites = call.User.List<string>(Favorites);
                List<object> reply = new List<object>();
                reply.Add(favorites.Count);
                foreach (string favorite in favorites)
                {
                    reply.Add(favorite);
                }
                return reply.ToArray();
            });
        }
    }
}
