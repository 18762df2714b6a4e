/*
 * Request that stores the injected slot number in AssetCache.Revision when executed, then calls
 * the answer's success handler if one is set.
 */
using Svelto.ServiceLayer;

internal sealed class SelectSlotRequest : IServiceRequest<uint>, ISelectSlotRequest, IAnswerOnComplete, IServiceRequest
{
	private uint _slot;
	private IServiceAnswer _answer;

	public void Inject(uint slot)
	{
		_slot = slot;
	}

	public IServiceRequest SetAnswer(IServiceAnswer answer)
	{
		_answer = answer;
		return this;
	}

	public void Execute()
	{
		AssetCache.Revision = _slot;
		// SetAnswer must run before Execute; otherwise _answer is null here.
		if (_answer.succeed != null)
		{
			_answer.succeed();
		}
	}
}
