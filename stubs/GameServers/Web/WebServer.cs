/* Stand-in of the game's web server: the files the client downloads by address (WWW). It serves
   the balance table, the JSON object of settings the client loads at the start (StringTable), in
   its plainest working form: the addresses of the two Photon servers the client connects to (the
   server host does not look at them) and the address of the payment web service, on this machine.
   There it answers the request for a payment order (PaymentService) as billing does here: unpaid,
   with no order. Nothing else is served. */
using System.Collections.Generic;
using System.Text;
using MiniJSON;

namespace GameServers
{
    internal static class WebServer
    {
        /* The payment web service's address. */
        const string PaymentAddress = "http://localhost/payments/";

        /* The balance table: each setting's name and value. */
        public static readonly Dictionary<string, object> BalanceTable = new Dictionary<string, object>
        {
            { StringResolver.ResolveString(85315826), StringResolver.ResolveString(85315739) }, // social server address
            { StringResolver.ResolveString(85315773), StringResolver.ResolveString(85316440) }, // web services server address
            { StringResolver.ResolveString(85323605), PaymentAddress },
        };

        /* The body served at the address, or null where nothing is served. */
        internal static byte[] Get(string url)
        {
            if (url == StringResolver.ResolveString(85315591))
            {
                return Encoding.UTF8.GetBytes(Json.Serialize(BalanceTable));
            }
            if (url == PaymentAddress + StringResolver.ResolveString(85323662))
            {
                // no order: no token, and no header that names one
                return Encoding.UTF8.GetBytes(Json.Serialize(new Dictionary<string, object>()));
            }
            return null;
        }
    }
}
