/* Stand-in for Steamworks.NET's CSteamID: the 64-bit Steam id of a user. */
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }
    }
}
