/*
 * Stand-in for Steamworks.NET's Callback<T>: Create keeps the delegate, but with no Steam client
 * nothing ever dispatches a result, so it never fires. Unregister drops it.
 */
namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private DispatchDelegate _func;

        private Callback(DispatchDelegate func)
        {
            _func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }

        public void Unregister()
        {
            _func = null;
        }
    }
}
