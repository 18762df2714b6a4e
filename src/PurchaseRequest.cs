/*
 * Buys the premium time offer at the given index. The server answers with the wallet after the
 * purchase and the premium time now left (days, hours, minutes, seconds).
 */
using System;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class PurchaseRequest : BaseService, IServiceRequest<uint>, IAnswerOnComplete<PurchaseResponse>, IServiceRequest
{
    uint _offerIndex;

    public PurchaseRequest() : base(ServerOperationCode.BUY_PREMIUM)
    {
    }

    public void Inject(uint offerIndex)
    {
        _offerIndex = offerIndex;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<PurchaseResponse> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create("BuyPremium");
        message.Add(_offerIndex);
        return message;
    }

    protected override void ParseData(Message message)
    {
        PurchaseResponse response = new PurchaseResponse();
        response.currencies = new uint[] { message.GetUInt(0u), message.GetUInt(1u) };
        response.remainingPlayTime = new TimeSpan(message.GetInt(2u), message.GetInt(3u), message.GetInt(4u), message.GetInt(5u));
        _onSuccessCallback = () =>
        {
            IServiceAnswer<PurchaseResponse> answer = _answer as IServiceAnswer<PurchaseResponse>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(response);
            }
        };
    }
}
