/* Stand-in for the game's web-services Photon server, in memory: the static-data loads answer
 * with the table kept for their operation under WebServicesParameterCode.StaticData (StaticData
 * starts empty, so an empty table; the income scales add the shop's sell scale,
 * ShopServices.SellScale), the developer message is the text kept in DevMessage (empty
 * when there is none), and the single-player robot and game operations are acknowledged.
 * Failures answer WebServicesErrorCode.UnexpectedError. */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Services.Web.Photon;

namespace GameServers
{
    public sealed class WebServicesServer : PhotonApplication
    {
        /// <summary>The static data tables, by operation code.</summary>
        public readonly Dictionary<byte, Dictionary<string, Hashtable>> StaticData = new Dictionary<byte, Dictionary<string, Hashtable>>();

        /// <summary>The developer message of the day.</summary>
        public string DevMessage = string.Empty;

        public WebServicesServer()
        {
            Handle((byte)WebServicesOperationCode.GetGalaxyCashPricePoints, SendStaticData);
            Handle((byte)WebServicesOperationCode.GetPlayerLevelData, SendStaticData);
            Handle((byte)WebServicesOperationCode.GetIncomeScales, SendIncomeScales);
            Handle((byte)WebServicesOperationCode.GetInitialRobotSinglePlayer, Acknowledge);
            Handle((byte)WebServicesOperationCode.GetNextRobotSinglePlayer, Acknowledge);
            Handle((byte)WebServicesOperationCode.SinglePlayerGameEnded, Acknowledge);
            Handle((byte)WebServicesOperationCode.SinglePlayerGameStarted, Acknowledge);
            Handle((byte)WebServicesOperationCode.GetDevMessage, (peer, request, reply) => reply.Parameters[(byte)WebServicesParameterCode.Text] = DevMessage);
        }

        protected override short FailureCode
        {
            get { return (short)WebServicesErrorCode.UnexpectedError; }
        }

        private void SendStaticData(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            Dictionary<string, Hashtable> table;
            StaticData.TryGetValue(reply.OperationCode, out table);
            reply.Parameters[(byte)WebServicesParameterCode.StaticData] = table == null ? new Dictionary<string, Hashtable>() : new Dictionary<string, Hashtable>(table);
        }

        private void SendIncomeScales(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            SendStaticData(peer, request, reply);
            Dictionary<string, Hashtable> table = (Dictionary<string, Hashtable>)reply.Parameters[(byte)WebServicesParameterCode.StaticData];
            table[StringResolver.ResolveString(85250075)] = new Hashtable { { StringResolver.ResolveString(85250058), ShopServices.SellScale } };
        }

        private void Acknowledge(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
        }
    }
}
