/* Stand-in of what the game's servers keep for one user: named values in memory, starting empty,
   so that what a request saves is what a later load returns. */
using System.Collections.Generic;

namespace GameServers
{
    public sealed class UserStore
    {
        readonly string userId;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal UserStore(string userId)
        {
            this.userId = userId;
        }

        public string UserId
        {
            get { return userId; }
        }

        public T Get<T>(string key, T fallback)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : fallback;
        }

        public void Set(string key, object value)
        {
            values[key] = value;
        }

        /* A saved table, created empty on first use. */
        public Dictionary<TKey, TValue> Table<TKey, TValue>(string key)
        {
            Dictionary<TKey, TValue> table = Get<Dictionary<TKey, TValue>>(key, null);
            if (table == null)
            {
                table = new Dictionary<TKey, TValue>();
                values[key] = table;
            }
            return table;
        }

        /* A saved list, created empty on first use. */
        public List<T> List<T>(string key)
        {
            List<T> list = Get<List<T>>(key, null);
            if (list == null)
            {
                list = new List<T>();
                values[key] = list;
            }
            return list;
        }

        public void Clear()
        {
            values.Clear();
        }
    }
}
