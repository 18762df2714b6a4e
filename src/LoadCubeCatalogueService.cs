/*
 * Loads the cube depot catalogue: for each cube type its price in both currencies and whether it
 * is hidden from the depot or cannot be bought with GC. The reply is the count, then those five
 * values for each cube.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadCubeCatalogueService : BaseService, ProfileRequest
{
    private Action<bool> _onComplete;

    public LoadCubeCatalogueService() : base(ServerOperationCode.LOAD_CATALOG)
    {
    }

    public bool isDone { get; private set; }

    public float progress { get; private set; }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        _onComplete += action;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ProfileData> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadCatalogue");
    }

    protected override void ParseData(Message message)
    {
        ProfileData data = new ProfileData();
        data.catalogue = new Dictionary<CubeTypeID, Balance>();
        uint index = 0u;
        int count = message.GetInt(index++);
        for (int i = 0; i < count; i++)
        {
            CubeTypeID cube = (CubeTypeID)message.GetUInt(index++);
            Balance price = new Balance(message.GetUInt(index++), message.GetUInt(index++));
            price.hidden = message.GetBoolean(index++);
            price.nonPurchasableWithGC = message.GetBoolean(index++);
            data.catalogue.Add(cube, price);
        }
        _onSuccessCallback = () =>
        {
            IServiceAnswer<ProfileData> answer = _answer as IServiceAnswer<ProfileData>;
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
