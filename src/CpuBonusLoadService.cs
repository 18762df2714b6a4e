/*
 * Fetches one unsigned value from the server under LOAD_CPUBONUS and passes it to the answer set
 * through SetAnswer.
 */
using PlayerIOClient;
using Svelto.ServiceLayer;

sealed class CpuBonusLoadService : Services.Web.PlayerIO.BaseService, IAnswerOnComplete<uint>, ILoadCpuBonusRequest, IServiceRequest
{
    public CpuBonusLoadService() : base(ServerOperationCode.LOAD_CPUBONUS)
    {            
    }

    public IServiceRequest SetAnswer(IServiceAnswer<uint> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create(StringResolver.ResolveString(85249964));
    }

    protected override void ParseData(Message a)
    {
        // The message is captured here, and its first value is read and delivered only when
        // _onSuccessCallback runs, provided an answer with a success handler is set.
        _onSuccessCallback = () =>
        {
            var tmpAnswer = _answer as IServiceAnswer<uint>;
            if (tmpAnswer != null && tmpAnswer.succeed != null)
                tmpAnswer.succeed(a.GetUInt(0));    
        };
    }
}
