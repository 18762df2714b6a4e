/*
 * Requests the online player counts and turns the reply into a uint array. The request carries no
 * arguments. ParseData stores a callback that, when it runs, reads a count from slot 0 and that
 * many values from the following slots, then hands the array to the answer.
 */
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class OnlinePlayerCountsService : BaseService, IOnlinePlayerCountsRequest, IServiceRequest, IAnswerOnComplete<uint[]>
{
	public OnlinePlayerCountsService()
		: base(ServerOperationCode.GET_ONLINE_PLAYER_COUNTS_FAILED)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<uint[]> answer)
	{
		_answer = answer;
		return this;
	}

	protected override PlayerIOClient.Message SetupMessage()
	{
		return PlayerIOClient.Message.Create(StringResolver.ResolveString(85249814));
	}

	protected override void ParseData(PlayerIOClient.Message message)
	{
		_onSuccessCallback = delegate
		{
			// Example: a reply of 3, 10, 20, 30 yields {10, 20, 30}. A count of 0 yields an empty
			// array, and a negative count makes the array allocation throw.
			int count = message.GetInt(0u);
			uint[] counts = new uint[count];
			for (uint index = 0u; index < count; index++)
			{
				counts[index] = message.GetUInt(index + 1);
			}
			if (_answer is IServiceAnswer<uint[]> serviceAnswer && serviceAnswer.succeed != null)
			{
				serviceAnswer.succeed(counts);
			}
		};
	}
}
