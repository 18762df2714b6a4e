/*
 * Fetches the pair of values the server keeps for the player at the first load (RemoteDataPresenter
 * keeps it): the reply is the two values.
 */
using System;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class FetchRemoteDataService : BaseService, FetchDataRequest
{
    private Action<bool> _onComplete;

    public FetchRemoteDataService() : base(ServerOperationCode.INITIAL_PIO_LOAD)
    {
    }

    public bool isDone { get; private set; }

    public float progress { get; private set; }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        _onComplete += action;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<UintPair> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("FetchData");
    }

    protected override void ParseData(Message message)
    {
        UintPair data = new UintPair(message.GetUInt(0u), message.GetUInt(1u));
        _onSuccessCallback = () =>
        {
            IServiceAnswer<UintPair> answer = _answer as IServiceAnswer<UintPair>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(data);
            }
        };
        Complete();
    }

    private void Complete()
    {
        isDone = true;
        progress = 1f;
        if (_onComplete != null)
        {
            _onComplete(true);
        }
    }
}
