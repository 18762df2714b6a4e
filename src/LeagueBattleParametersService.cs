/// <summary>
/// Supplies two unsigned league battle parameters, answering from the session cache when it holds
/// them and otherwise deferring to the base service's request path. Execute chooses the path. On a
/// reply, ParseData reads both values and installs a success callback, which writes them to
/// SessionState2 and forwards them as a two-element array, so later calls are served from the
/// cache. SetAnswer must be called before Execute for any result to be delivered.
/// </summary>
internal sealed class LeagueBattleParametersService : Services.Web.PlayerIO.BaseService, Svelto.ServiceLayer.IAnswerOnComplete<uint[]>, ILeagueBattleParametersRequest, Svelto.ServiceLayer.IServiceRequest
{
    private uint firstParameter;

    private uint secondParameter;

    public LeagueBattleParametersService() : base(ServerOperationCode.LEAGUE_BATTLE_PARAMETERS)
    {
    }

    public override void Execute()
    {
        // Only the first cached value is tested, and null there means nothing is cached yet.
        if (SessionState2.leagueBattleParameter0 == null)
        {
            base.Execute();
            return;
        }

        if (this._answer is Svelto.ServiceLayer.IServiceAnswer<uint[]> serviceAnswer && serviceAnswer.succeed != null)
        {
            serviceAnswer.succeed(new uint[] { SessionState2.leagueBattleParameter0.Value, SessionState2.leagueBattleParameter1.Value });
        }
    }

    protected override PlayerIOClient.Message SetupMessage()
    {
        return PlayerIOClient.Message.Create(StringResolver.ResolveString(85248456));
    }

    protected override void ParseData(PlayerIOClient.Message message)
    {
        firstParameter = message.GetUInt(0);
        secondParameter = message.GetUInt(1);
        SetSuccessCallback();
    }

    public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<uint[]> answer)
    {
        this._answer = answer;
        return this;
    }

    void SetSuccessCallback()
    {
        _onSuccessCallback = delegate
        {
            SessionState2.leagueBattleParameter0 = firstParameter;
            SessionState2.leagueBattleParameter1 = secondParameter;
            if (this._answer is Svelto.ServiceLayer.IServiceAnswer<uint[]> serviceAnswer && serviceAnswer.succeed != null)
            {
                uint[] listok = new uint[2];
                listok[0] = firstParameter;
                listok[1] = secondParameter;
                serviceAnswer.succeed(listok);
            }
        };
    }
}
