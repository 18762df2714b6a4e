/*
 * Base of the requests that load a static data table from the web-services Photon server: a
 * PhotonServiceRequest whose answer, operation code, request and reply go by the names these
 * loading requests use.
 */
using ExitGames.Client.Photon;
using Svelto.ServiceLayer;

internal abstract class LoadRequestBase : PhotonServiceRequest
{
    protected LoadRequestBase(ServerOperationCode myType, int seqIndex) : base(myType, seqIndex)
    {
    }

    protected IServiceFailedAnswer answer
    {
        get { return failureAnswer; }
        set { failureAnswer = value; }
    }

    protected abstract byte opCode { get; }

    protected abstract OperationRequest createOperationRequest();

    protected abstract void OnOperationResponse(OperationResponse operationResponse);

    protected override byte GetOperationCode()
    {
        return opCode;
    }

    protected override OperationRequest CreateRequest()
    {
        return createOperationRequest();
    }

    protected override void OnResponse(OperationResponse answ)
    {
        OnOperationResponse(answ);
    }
}
