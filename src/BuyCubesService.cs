using System.Collections.Generic;
using Svelto.ServiceLayer;
using Services.Web.PlayerIO;

internal sealed class BuyCubesService : BaseService, TransactionRequest, IAnswerOnComplete<LookupTableData>, IServiceRequest<System.Collections.Generic.Dictionary<uint, uint>>
{
    private System.Collections.Generic.Dictionary<uint, uint> _cubesToBuy;

    public BuyCubesService() : base(ServerOperationCode.BUY_CUBES)
    {
    }

    public void Inject(System.Collections.Generic.Dictionary<uint, uint> cubes)
    {
        _cubesToBuy = new Dictionary<uint, uint>(cubes);
    }

    public IServiceRequest SetAnswer(IServiceAnswer<LookupTableData> answer)
    {
        _answer = answer;
        return this;
    }

    protected override PlayerIOClient.Message SetupMessage()
    {
        PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringResolver.ResolveString(85249296));

        message.Add((uint)_cubesToBuy.Keys.Count);
        foreach (KeyValuePair<uint, uint> entry in _cubesToBuy)
        {
            message.Add(entry.Key, entry.Value);
        }

        return message;
    }
    
    // The incoming message consists of two currencies, then a count and id/quantity pairs.
    protected override void ParseData(PlayerIOClient.Message message)
    {
        Balance balance = default(Balance);
        balance.softCurrency = message.GetUInt(0);
        balance.hardCurrency = message.GetUInt(1);

        SessionState2.walletBalance = new uint[] { balance.softCurrency, balance.hardCurrency };

        // if that worked, the dictionary of acquired modules should also be stored in the cache
        uint index;
        int entry;

        int count = (int)message.GetUInt(2);

        if(SessionState2.acquiredCubes == null)
        {   
            SessionState2.acquiredCubes = new Dictionary<uint, uint>(count);
        }

        index = 3;

        Dictionary<uint, uint> cubeCounts = new Dictionary<uint, uint>();

        for (entry = 0; entry < count; ++entry)
        {
            uint cubeId = message.GetUInt(index++);
            uint quantity = message.GetUInt(index++);
            SessionState2.acquiredCubes[cubeId] = quantity;
            cubeCounts[cubeId] = quantity;

        }

        _onSuccessCallback = () =>
        {
            if (_answer is Svelto.ServiceLayer.IServiceAnswer<LookupTableData> && ((Svelto.ServiceLayer.IServiceAnswer<LookupTableData>)_answer).succeed != null)
            {
                ((Svelto.ServiceLayer.IServiceAnswer<LookupTableData>)_answer).succeed(new LookupTableData(new uint[] { balance.softCurrency, balance.hardCurrency }, new Dictionary<uint, uint>(cubeCounts)));
            }
        };

    }
}
