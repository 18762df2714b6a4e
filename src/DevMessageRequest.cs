/*
 * Asks the Photon web-services server for the developer message of the day; the answer receives
 * its text, empty when there is none. Events of kind DevMessageKind bring later messages.
 */
using ExitGames.Client.Photon;
using Services.Web.Photon;
using Svelto.ServiceLayer;

internal interface IPhotonRequest : IAnswerOnComplete<string>, IServiceRequest
{
}

internal interface DevMessageKind : ICallbackListener<string>
{
}

internal sealed class DevMessageRequest : PhotonServiceRequest, IPhotonRequest
{
    public DevMessageRequest() : base(ServerOperationCode.GET_DEV_MESSAGE, 0)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<string> answer)
    {
        failureAnswer = answer;
        return this;
    }

    protected override byte GetOperationCode()
    {
        return (byte)WebServicesOperationCode.GetDevMessage;
    }

    protected override OperationRequest CreateRequest()
    {
        OperationRequest operationRequest = new OperationRequest();
        operationRequest.OperationCode = GetOperationCode();
        return operationRequest;
    }

    protected override void OnResponse(OperationResponse operationResponse)
    {
        IServiceAnswer<string> answer = failureAnswer as IServiceAnswer<string>;
        if (answer != null && answer.succeed != null)
        {
            answer.succeed((string)operationResponse.Parameters[(byte)WebServicesParameterCode.Text]);
        }
    }
}
