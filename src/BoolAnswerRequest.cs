/*
 * Answers locally without any remote call: Execute reports true to the stored answer's succeed
 * callback, and Inject ignores its ProgressData.
 */
using Svelto.ServiceLayer;

internal sealed class BoolAnswerRequest : IAnswerOnComplete<bool>, IServiceRequest<ProgressData>, IRemoteRequest, IServiceRequest
{
	private IServiceAnswer<bool> answer;

	public void Inject(ProgressData data)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<bool> serviceAnswer)
	{
		this.answer = serviceAnswer;
		return this;
	}

	public void Execute()
	{
		if (this.answer != null && this.answer.succeed != null)
		{
			this.answer.succeed(true);
		}
	}
}
