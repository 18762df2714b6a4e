/*
 * Service request for the daily play bonus. It sends a message with no arguments. From the reply
 * it reads an index and two currency amounts, stores the amounts as the session wallet, and
 * prepares a callback that passes all three to the registered answer.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class DailyPlayBonusService : BaseService, IAnswerOnComplete<BalanceEntry>, IDailyPlayBonusRequest, IServiceRequest
{
	public DailyPlayBonusService()
		: base(ServerOperationCode.DAILY_PLAY_BONUS)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<BalanceEntry> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		return PlayerIOClient.Message.Create(StringResolver.ResolveString(85249245));
	}

	protected override void ParseData(Message message)
	{
		// Reply fields are read by position: 0 becomes bonusIndex, 1 the soft currency and 2 the
		// hard currency.
		uint bonusIndex = message.GetUInt(0u);
		Balance balance = default(Balance);
		balance.softCurrency = message.GetUInt(1u);
		balance.hardCurrency = message.GetUInt(2u);
		// The wallet is written at parse time, before any answer is notified, so it is updated
		// even when no answer was set.
		SessionState2.walletBalance = new uint[2]
		{
			balance.softCurrency,
			balance.hardCurrency
		};
		// The answer is not called during parsing; the closure captures the parsed values for
		// whatever later invokes _onSuccessCallback.
		_onSuccessCallback = delegate
		{
			IServiceAnswer<BalanceEntry> obj = _answer as IServiceAnswer<BalanceEntry>;
			if (obj != null && obj.succeed != null)
			{
				obj.succeed(new BalanceEntry(bonusIndex, balance));
			}
		};
	}
}
