/*
 * Loads the premium time offers the shop sells: the reply is the count, then the name and GC cost
 * of each offer.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal interface MissionRequest : IAnswerOnComplete<MissionData>, IServiceRequest, ITask
{
    new void Execute();
}

internal sealed class LoadPremiumProductsService : BaseService, MissionRequest
{
    private Action<bool> _onComplete;

    public LoadPremiumProductsService() : base(ServerOperationCode.LOAD_PREMIUM_PACK)
    {
    }

    public bool isDone { get; private set; }

    public float progress { get; private set; }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        _onComplete += action;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<MissionData> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadPremiumProducts");
    }

    protected override void ParseData(Message message)
    {
        MissionData data = new MissionData();
        data.Items = new List<PremiumOffer>();
        uint index = 0u;
        int count = message.GetInt(index++);
        for (int i = 0; i < count; i++)
        {
            PremiumOffer offer = new PremiumOffer();
            offer.name = message.GetString(index++);
            offer.cost = message.GetUInt(index++);
            data.Items.Add(offer);
        }
        _onSuccessCallback = () =>
        {
            IServiceAnswer<MissionData> answer = _answer as IServiceAnswer<MissionData>;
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
