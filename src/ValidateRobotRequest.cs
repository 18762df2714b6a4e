/*
 * Sends a VALIDATE_ROBOT request whose message has no arguments and passes the boolean reply to
 * the caller's answer. ParseData reads the flag at index 0 and sets a success callback that hands
 * it on.
 */
using System;
using UnityEngine;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

sealed class ValidateRobotRequest : Services.Web.PlayerIO.BaseService, Svelto.ServiceLayer.IAnswerOnComplete<bool>, IValidateRobotRequest, Svelto.ServiceLayer.IServiceRequest
{
  bool isValid;
  public ValidateRobotRequest()
    : base(ServerOperationCode.VALIDATE_ROBOT)
  {
  }

  public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<bool> answer)
  {
    this._answer = answer;
    return this;
  }

  protected override PlayerIOClient.Message SetupMessage()
  {
    return PlayerIOClient.Message.Create(StringResolver.ResolveString(85247409), new System.Object[0]);
  }

  void NotifyAnswer(Svelto.ServiceLayer.IServiceAnswer<bool> answer)
  {
    // Nothing is sent if the answer or its succeed delegate is null, including when the cast in
    // ParseData fails.
    if (answer != null)
    {
      if (answer.succeed != null)
      {
        answer.succeed(this.isValid);
      }
    }
  }

  protected override void ParseData(PlayerIOClient.Message message)
  {
    this.isValid = message.GetBoolean(0);
    this._onSuccessCallback = () => {
      Svelto.ServiceLayer.IServiceAnswer<bool> answer = this._answer as Svelto.ServiceLayer.IServiceAnswer<bool>;
      this.NotifyAnswer(answer);
    };
  }
}
