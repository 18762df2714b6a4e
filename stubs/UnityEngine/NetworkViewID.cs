/* Stand-in for the engine's legacy NetworkViewID: the number of a networked view. */
namespace UnityEngine
{
    public struct NetworkViewID
    {
        readonly int id;

        internal NetworkViewID(int id)
        {
            this.id = id;
        }

        public static NetworkViewID unassigned
        {
            get { return new NetworkViewID(0); }
        }

        public static bool operator ==(NetworkViewID lhs, NetworkViewID rhs)
        {
            return lhs.id == rhs.id;
        }

        public static bool operator !=(NetworkViewID lhs, NetworkViewID rhs)
        {
            return lhs.id != rhs.id;
        }

        public override bool Equals(object other)
        {
            return other is NetworkViewID && ((NetworkViewID)other).id == id;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public override string ToString()
        {
            return "ViewID " + id;
        }
    }
}
