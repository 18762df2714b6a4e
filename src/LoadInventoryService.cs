/*
 * Requests the inventory and parses the reply into a map of uint pairs, stores a copy in
 * SessionState2.inventory, and gives the answer a separate copy when the success callback runs.
 */
using System.Collections.Generic;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using PlayerIOClient;

sealed class LoadInventoryService : BaseService, IAnswerOnComplete<Dictionary<uint, uint>>, IInventoryRequest, IServiceRequest
{
   public LoadInventoryService() : base(ServerOperationCode.LOAD_INVENTORY)
   {

   }

   public IServiceRequest SetAnswer(IServiceAnswer<Dictionary<uint, uint>> answer)
   {
      this._answer = answer;
      return this;
   }

   protected override Message SetupMessage()
   {
      Message message = Message.Create("LoadInventory");

      return message;
   }

   protected override void ParseData(Message msg)
   {
      // Layout: field 0 holds the pair count n, then keys and values alternate from field 1. For n
      // = 2, pairs are read from fields (1,2) and (3,4).
      int tokenTypes = msg.GetInt(0);

      uint k = 1;

      Dictionary<uint, uint> tokenTypeHistogram = new Dictionary<uint, uint>();
      for (uint i = 0; i < tokenTypes; i++)
      {
         // Dictionary.Add throws if the reply repeats a key.
         tokenTypeHistogram.Add(msg.GetUInt((i * 2) + k), msg.GetUInt((i * 2) + 1 + k));
      }

      SessionState2.inventory = new Dictionary<uint, uint>(tokenTypeHistogram);

      _onSuccessCallback = OnSerializationComplete;
   }

   void OnSerializationComplete()
   {
      var answer = this._answer as IServiceAnswer<Dictionary<uint, uint>>;
      if (answer != null)
      {
         if (answer.succeed != null)
         {
            // A fresh copy, so changes made by the receiver do not alter the session inventory.
            answer.succeed(new Dictionary<uint, uint>(SessionState2.inventory));
         }
      }
   }
}
