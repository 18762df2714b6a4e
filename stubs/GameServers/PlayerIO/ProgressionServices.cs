/* Stand-in of the services that tell the garage what the last battle brought: the rewards earned
   and a level-up waiting to be shown. The server computes neither: each is the reply values kept
   in the user's store under its key (as the battle left them), handed out once and then dropped;
   with none kept, the reply says there is nothing to show. */
namespace GameServers
{
    public static class ProgressionServices
    {
        /* object[]: level, experience, cpu */
        public const string PendingLevelUp = "pendingLevelUp";

        /* object[]: the values of the last-results reply after its leading flag */
        public const string LastResults = "lastResults";

        internal static void Register()
        {
            MessageRouter.Add("LoadPlayerLevelUp", call =>
            {
                object[] levelUp = Take(call.User, PendingLevelUp);
                return levelUp == null ? new object[] { false, 0u, 0u, 0u } : Flagged(levelUp);
            });
            MessageRouter.Add("LoadLastResults", call =>
            {
                object[] results = Take(call.User, LastResults);
                return results == null ? new object[] { false } : Flagged(results);
            });
        }

        static object[] Take(UserStore user, string key)
        {
            object[] values = user.Get<object[]>(key, null);
            user.Set(key, null);
            return values;
        }

        static object[] Flagged(object[] values)
        {
            object[] reply = new object[values.Length + 1];
            reply[0] = true;
            values.CopyTo(reply, 1);
            return reply;
        }
    }
}
