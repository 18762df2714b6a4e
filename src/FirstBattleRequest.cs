/// <summary>
/// Asks the server whether this is the player's first battle and caches the answer in
/// SessionState2.firstBattleFlag. When the cache holds a value, Execute answers from it
/// synchronously. Otherwise the base request runs, and ParseData's callback stores the server's
/// boolean and answers. ForceRefresh clears the cache so the next Execute goes back to the server.
/// </summary>
internal class FirstBattleRequest : Services.Web.PlayerIO.BaseService, Svelto.ServiceLayer.IAnswerOnComplete<FlagBox>, LoginRequest
{	
	public FirstBattleRequest()
		: base(ServerOperationCode.GET_IS_FIRST_BATTLE) 
    {

    }

    protected override PlayerIOClient.Message SetupMessage()
	{
		var message = PlayerIOClient.Message.Create(StringResolver.ResolveString(85249903));
		return message;
	}

	public override void Execute()
	{
		if (!SessionState2.firstBattleFlag.HasValue)
		{
			base.Execute();
		}
		else
        {
            var answer = (_answer as Svelto.ServiceLayer.IServiceAnswer<FlagBox>);
			var result = new FlagBox();
			result.SetFlag(SessionState2.firstBattleFlag.Value);
			if (answer != null && answer.succeed != null)
				answer.succeed(result);
		}
	}

	protected override void ParseData(PlayerIOClient.Message data)
	{
		_onSuccessCallback = 
			(() => 
			 {
                var answer = (_answer as Svelto.ServiceLayer.IServiceAnswer<FlagBox>);
				if (answer != null && answer.succeed != null)
				{
					// The cache is written only inside this check, so a request without a success
					// callback leaves it empty.
					bool resultValue = data.GetBoolean(0);
					SessionState2.firstBattleFlag = resultValue;
					var result = new FlagBox();
					result.SetFlag(resultValue);
					answer.succeed(result);
				}
					
			});
	}

	public void ForceRefresh()
	{
		SessionState2.firstBattleFlag = null;
	}

    public new Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<FlagBox> answer)
    {
        _answer = answer;
        return this;
    }
}
