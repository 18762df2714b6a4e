/*
 * Loads the overclocker advancement data, the twelve values of the overclocker level group: the
 * reply is the twelve values.
 */
using System;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadOverclockerAdvancementService : BaseService, WalletRequest
{
    private Action<bool> _onComplete;

    public LoadOverclockerAdvancementService() : base(ServerOperationCode.LOAD_OVERCLOCKER_ADVANCMENT_DATA)
    {
    }

    public bool isDone { get; private set; }

    public float progress { get; private set; }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        _onComplete += action;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<TwelveValueRecord> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadOverclockerAdvancement");
    }

    protected override void ParseData(Message message)
    {
        uint[] values = new uint[TwelveValueRecord.Count];
        for (uint i = 0u; i < values.Length; i++)
        {
            values[i] = message.GetUInt(i);
        }
        TwelveValueRecord data = new TwelveValueRecord(values);
        _onSuccessCallback = () =>
        {
            IServiceAnswer<TwelveValueRecord> answer = _answer as IServiceAnswer<TwelveValueRecord>;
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
