/*
 * Sends a ResetDemoAccount message that carries no data. On reply it sets a success callback that
 * calls the answer's succeed when one was given. Nothing is read from the reply.
 */
using Services.Web.PlayerIO;
using PlayerIOClient;
using Svelto.ServiceLayer;

internal sealed class ResetDemoAccountService : BaseService, IDemoAccountResetRequest
{
    public ResetDemoAccountService() : base(ServerOperationCode.RESET_DEMO_ACCOUNT)
    { }

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        //no data here
        return Message.Create("ResetDemoAccount");
    }

    protected override void ParseData(Message reply)
    {
        _onSuccessCallback =()=>
        {
            var answer = _answer as IServiceAnswer;
            if (answer != null && answer.succeed != null)
                answer.succeed();
        };
    }

}
