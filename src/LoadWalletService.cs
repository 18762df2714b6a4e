/*
 * Loads the wallet, the soft and hard currency the server holds for the player, for Wallet; the
 * requests the server answers with the wallet derive from it.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal class LoadWalletService : BaseService, IAnswerOnComplete<Balance>, IServiceRequest
{
    public LoadWalletService() : this(ServerOperationCode.LOAD_WALLET)
    {
    }

    protected LoadWalletService(ServerOperationCode failedReason) : base(failedReason)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<Balance> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadWallet");
    }

    protected override void ParseData(Message message)
    {
        Balance balance = new Balance(message.GetUInt(0u), message.GetUInt(1u));
        _onSuccessCallback = () =>
        {
            IServiceAnswer<Balance> answer = _answer as IServiceAnswer<Balance>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(balance);
            }
        };
    }
}
