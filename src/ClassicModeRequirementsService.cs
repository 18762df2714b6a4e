/*
 * Gets the classic mode requirement from the server once and caches it in
 * SessionState2.classicModeRequirement; later executions answer from that cache without a request.
 * Both paths end in Complete, which marks the task done with progress 1 and invokes every
 * registered OnComplete callback with true. On the server path, ParseData only stores the value
 * and sets _onSuccessCallback; the answer and completion happen when that callback runs.
 */
using System;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using PlayerIOClient;

sealed class ClassicModeRequirementsService : BaseService, IAnswerOnComplete<FloatValue>, ClanRequest, IServiceRequest, IAbstractTask, ITask
{
   Action<bool> _onComplete;
   bool _isDone;
   float _progress;

   public ClassicModeRequirementsService() : base(ServerOperationCode.GET_CLASSIC_MODE_REQUIREMENTS)
   {

   }

   public bool isDone
   {
      get { return _isDone; }
   }

   void SetDone(bool done)
   {
      _isDone = done;
   }

   public float progress
   {
      get { return _progress; }
   }

   void SetProgress(float value)
   {
      _progress = value;
   }

   public IAbstractTask OnComplete(Action<bool> action)
   {
      // Callbacks accumulate, so every registered action fires on completion.
      _onComplete += action;
      return this;
   }

   public IServiceRequest SetAnswer(IServiceAnswer<FloatValue> answer)
   {
      this._answer = answer;
      return this;
   }

   public override void Execute()
   {
      if (SessionState2.classicModeRequirement == null)
      {
         base.Execute();
      }
      else
      {
         // Cached path: the answer and completion both run synchronously inside Execute.
         var answer = this._answer as IServiceAnswer<FloatValue>;
         if (answer != null && answer.succeed != null)
         {
            answer.succeed(SessionState2.classicModeRequirement);
         }
         Complete();
      }
   }

   protected override Message SetupMessage()
   {
      return Message.Create(StringResolver.ResolveString(85249194));
   }

   protected override void ParseData(Message msg)
   {
      uint index = 0;
      // The reply's first field is read as an unsigned integer and wrapped in a FloatValue.
      uint requirement = msg.GetUInt(index++);

      SessionState2.classicModeRequirement = new FloatValue(requirement);

      // Nothing is delivered during parsing; the answer and Complete run only when
      // _onSuccessCallback is invoked.
      _onSuccessCallback = () =>
      {
         OnSerializationComplete();
         Complete();
      };
   }

   void Complete()
   {
      SetDone(true);
      SetProgress(1f);
      if (_onComplete != null)
      {
         _onComplete(true);
      }
   }

   void OnSerializationComplete()
   {
      var answer = this._answer as IServiceAnswer<FloatValue>;
      if (answer != null && answer.succeed != null)
      {
         answer.succeed(SessionState2.classicModeRequirement);
      }
   }
}
