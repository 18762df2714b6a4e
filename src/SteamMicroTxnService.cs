/*
 * Requests a Steam microtransaction through the game server and reports the result from Steam's
 * authorization callback. Execute registers the callback, and the base service sends the purchase
 * message built from the injected PlayerSession. When Steam answers, the order id goes to the
 * success handler, or the preset failure behaviour goes to the failure handler.
 */
using Svelto.ServiceLayer;
using Services.Web.PlayerIO;
using PlayerIOClient;
using Steamworks;

internal sealed class SteamMicroTxnService : BaseService, IServiceRequest<PlayerSession>, IAnswerOnComplete<alg>, bop, IServiceRequest
{
    public SteamMicroTxnService() {
        // This behaviour, carrying STEAM_AUTHORIZATION_FAILED, is what the failure handler
        // receives when Steam declines.
        _serviceBehaviour = new ServiceBehaviour(ServerOperationCode.STEAM_AUTHORIZATION_FAILED, StringResolver.ResolveString(85283662), 0);
    }

    private Steamworks.Callback<MicroTxnAuthorizationResponse_t> _authorizationCallback;

    PlayerSession _request; // Buy Request

    public void Inject(PlayerSession request) {
        this._request = request;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<alg> a)
    {
        _answer = a;
        return this;
    }

    override protected Message SetupMessage() {
        Message message = PlayerIOClient.Message.Create(StringResolver.ResolveString(85249142), 
                                                     (int) _request.Platform,
                                                     _request.SteamId.m_SteamID.ToString(),
                                                     _request.wvo,
                                                     _request.wvp,
                                                     (float.Parse(_request.wvr) * 100).ToString(), // Cost cents.
                                                     _request.wvq,
                                                     _request.wvs);

        return message;
    }

    override public void Execute() {
        // Registered before the message goes out, so Steam's answer cannot arrive unobserved.
        _authorizationCallback = Steamworks.Callback<MicroTxnAuthorizationResponse_t>.Create(OnConnectionStateChange);
        base.Execute();
    }

    void OnConnectionStateChange(MicroTxnAuthorizationResponse_t callback) {
        // Unregistering at once means only the first authorization response per Execute is
        // handled.
        _authorizationCallback.Unregister();

        IServiceAnswer<alg> answer = _answer as IServiceAnswer<alg>;

        if (callback.m_bAuthorized == 1) {
            if (answer != null && answer.succeed != null) {
                alg result = new alg();
                result.oqm = callback.m_ulOrderID;
                answer.succeed(result);
            }
        } else {
            if (_answer != null && _answer.failed != null)
                _answer.failed(_serviceBehaviour);
        }
    }

    override protected void ParseData(Message message) { }
}
