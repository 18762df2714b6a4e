/*
 * Sends a promo code to the server and turns the reply into a ReadyStatus. Inject stores the code,
 * and SetupMessage sends it as the message's single argument, so Inject has to run first.
 * ParseData does not read the reply right away; it stores a closure that reads it later.
 */
using System;
using Fabric;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class ApplyPromoCodeRequest : BaseService, IServiceRequest<string>, IAnswerOnComplete<ReadyStatus>, IPromoCodeRequest, IServiceRequest
{
    private string promoCode;

    public ApplyPromoCodeRequest()
        : base((Enum)ServerOperationCode.APPLY_PROMO_CODE, 0)
    {
    }

    protected override Message SetupMessage()
    {
        var message = Message.Create(StringResolver.ResolveString(85249402));
        message.Add(promoCode);
        return message;
    }

    protected override void ParseData(Message response)
    {
        Message message = response;
        // The closure reads the reply only when _onSuccessCallback runs: index 0 becomes the ready
        // flag and index 1 the message. If the answer is not an IServiceAnswer<ReadyStatus> or has
        // no succeed handler, nothing is read.
        _onSuccessCallback = delegate
        {
            var serviceAnswer = _answer as IServiceAnswer<ReadyStatus>;
            if (serviceAnswer != null && serviceAnswer.succeed != null)
            {
                bool b = message.GetBoolean(0u);
                string val = message.GetString(1u);
                var status = new ReadyStatus();
                status.SetReady(b);
                status.SetMessage(val);
                serviceAnswer.succeed(status);
            }
        };
    }

    public void Inject(string code)
    {
        promoCode = code;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ReadyStatus> answer)
    {
        _answer = answer;
        return this;
    }
}
