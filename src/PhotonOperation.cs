/*
 * What a social request tells the code that shows its failure: the request's error code and the
 * social server's return code, read by friend callers as a FriendErrorCode and by platoon callers
 * as an PlatoonErrorCode. A failure the server did not explain reads as UNEXPECTED_ERROR.
 */
using Svelto.ServiceLayer;

internal sealed class PhotonOperation : ServiceBehaviour
{
    private ServerErrorCode errorCode = ServerErrorCode.UNEXPECTED_ERROR;

    public PhotonOperation(PlatoonOperationCode operationCode, int timeOut) : base(operationCode, timeOut)
    {
    }

    public void SetErrorCode(ServerErrorCode code)
    {
        errorCode = code;
    }

    public FriendErrorCode GetErrorCode()
    {
        return (FriendErrorCode)errorCode;
    }

    public PlatoonErrorCode GetSocialErrorCode()
    {
        return (PlatoonErrorCode)errorCode;
    }
}
