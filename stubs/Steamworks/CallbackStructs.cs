/* Stand-in for Steamworks.NET's callback payloads used by the code (overlay and microtransaction answers). */
namespace Steamworks
{
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public struct MicroTxnAuthorizationResponse_t
    {
        public ulong m_ulOrderID;
        public byte m_bAuthorized;
    }
}
