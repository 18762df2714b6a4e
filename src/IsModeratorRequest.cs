/*
 * Service request for the GET_IS_MODERATOR operation that hands back the single string the reply
 * carries.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

class IsModeratorRequest : BaseService, IAnswerOnComplete<string>, IServiceRequest, IGetIsModeratorService
{
    public IsModeratorRequest() : base(ServerOperationCode.GET_IS_MODERATOR)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<string> a)
    {
        _answer = a;
        return this;
    }

    protected override PlayerIOClient.Message SetupMessage()
    {
        return PlayerIOClient.Message.Create(StringResolver.ResolveString(85249726));
    }

    /// <summary>
    /// Reads only the first field; concatenating onto an empty string turns a null field into an
    /// empty string. The result goes out through _onSuccessCallback and is dropped when no answer
    /// or succeed handler was set.
    /// </summary>
    protected override void ParseData(PlayerIOClient.Message m)
    {
        string r = string.Empty;
        r += m.GetString(0);

        _onSuccessCallback = () =>
        {
            var answer = _answer as IServiceAnswer<string>;

            if (answer != null && answer.succeed != null)
            {
                answer.succeed(r);
            }
        };
    }
}
