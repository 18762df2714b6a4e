/* Stand-in for the engine's legacy NetworkViewID: the number of a networked view. */
namespace UnityEngine
{
    public struct NetworkViewID
    {
        internal readonly int id;

        internal NetworkViewID(int id)
        {
            this.id = id;
        }
    }
}
