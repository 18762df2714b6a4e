/*
 * Builds a request for the FINALISE_STEAM_TRANSACTION server operation that carries one ulong
 * transaction id. Inject stores the id, and SetupMessage creates a message whose only argument is
 * that id. ParseData reads nothing from the reply. It only sets the success callback, which calls
 * the answer's succeed delegate when both the answer and the delegate are non-null.
 */
using Services.Web.PlayerIO;
using System;
using Svelto.ServiceLayer;

sealed class FinaliseSteamTransactionService: BaseService, IServiceRequest<ulong>, bpx
{
	public FinaliseSteamTransactionService()
    {
        _serviceBehaviour = new Svelto.ServiceLayer.ServiceBehaviour((Enum)ServerOperationCode.FINALISE_STEAM_TRANSACTION, StringResolver.ResolveString(85283662), 0);
    }

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        _answer = answer;

        return this;
    }

    private ulong _transactionId;

    /// <summary>
    /// Set this before the message is built; otherwise the id sent is the ulong default of 0.
    /// </summary>
    public void Inject(ulong value)
    {
        _transactionId = value;
    }

    protected override PlayerIOClient.Message SetupMessage()
    {
        PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringResolver.ResolveString(85249258), new object[] { _transactionId });
        return message;
    }

    protected override void ParseData(PlayerIOClient.Message msg)
    {
        // The reply's contents are ignored; a parsed reply counts as success.
        _onSuccessCallback = _notifySuccessCallback;
    }

    private void _notifySuccessCallback ()
    {
        IServiceAnswer answer = _answer as IServiceAnswer;
        if (answer != null && answer.succeed != null)
        {
            answer.succeed();
        }
    }
}
