/* Stand-in for Photon's OperationResponse: the server's reply to one operation, with its return
 * code (0 is success), an optional debug message and keyed parameters. */
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class OperationResponse
    {
        public byte OperationCode;

        public short ReturnCode;

        public string DebugMessage;

        public Dictionary<byte, object> Parameters;
    }
}
