/*
 * Requests player stats and parses the reply into a map from a string key to a two-string list,
 * which is handed to the answer when the success callback runs. Unlike the inventory load, nothing
 * is written to session state.
 */
using System.Collections.Generic;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using PlayerIOClient;

sealed class LoadPlayerStatsService : BaseService, IAnswerOnComplete<Dictionary<string, List<string>>>, IPlayerStatsRequest, IServiceRequest
{
   public LoadPlayerStatsService() : base(ServerOperationCode.LOAD_PLAYER_STATS)
   {

   }

   public IServiceRequest SetAnswer(IServiceAnswer<Dictionary<string, List<string>>> answer)
   {
      this._answer = answer;
      return this;
   }

   protected override Message SetupMessage()
   {
      Message message = Message.Create(StringResolver.ResolveString(85250028));

      return message;
   }

   protected override void ParseData(Message msg)
   {
      uint index = 0;

      Dictionary<string, List<string>> stats = new Dictionary<string, List<string>>();
      // Records are triples of key, first value and second value: with 6 fields, records start at
      // 0 and 3.
      while (index + 1 < msg.Count)
      {
         List<string> values = new List<string>();
         string key = msg.GetString(index++);
         values.Add(msg.GetString(index++));
         values.Add(msg.GetString(index++));
         // A repeated key makes Dictionary.Add throw.
         stats.Add(key, values);
      }

      _onSuccessCallback = () =>
      {
         var answer = this._answer as IServiceAnswer<Dictionary<string, List<string>>>;
         if (answer != null && answer.succeed != null)
         {
            // The copy is shallow: the receiver gets the same List instances that were parsed.
            answer.succeed(new Dictionary<string, List<string>>(stats));
         }
      };
   }
}
