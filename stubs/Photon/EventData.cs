/* Stand-in for Photon's EventData: an event the server raised, with its code and keyed
 * parameters. */
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class EventData
    {
        public byte Code;

        public Dictionary<byte, object> Parameters;
    }
}
