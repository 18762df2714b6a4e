/*
 * Sends a serial key to the server and turns the reply into a TimedMessage for the answer set
 * through SetAnswer. The key comes from the constructor or from Inject. SetupMessage sends the key
 * as the request's only argument. ParseData reads a float duration and a text, then stores a
 * success callback that passes them on.
 */
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal sealed class ApplySerialKeyService : BaseService, IServiceRequest<string>, IServiceRequest, IAnswerOnComplete<TimedMessage>, IPlatformPromoRequest
{
	private string serialKey;

	public ApplySerialKeyService(string key)
		: base(ServerOperationCode.APPLY_SERIAL_KEY, 0)
	{
		serialKey = key;
	}

	/// <summary>
	/// Leaves the key null until Inject is called, so Inject must run before the request is sent.
	/// </summary>
	public ApplySerialKeyService()
		: base(ServerOperationCode.APPLY_SERIAL_KEY, 0)
	{
	}

	protected override PlayerIOClient.Message SetupMessage()
	{
		PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringResolver.ResolveString(85249391));
		message.Add(serialKey);
		return message;
	}

	protected override void ParseData(PlayerIOClient.Message message)
	{
		float duration = message.GetFloat(0u);
		string text = message.GetString(1u);
		TimedMessage result = new TimedMessage();
		result.Duration = duration;
		result.Text = text;
		// The result is delivered only when this callback runs, and only if the answer is of the
		// TimedMessage kind and has a succeed handler.
		_onSuccessCallback = delegate
		{
			if (_answer is IServiceAnswer<TimedMessage> serviceAnswer && serviceAnswer.succeed != null)
			{
				serviceAnswer.succeed(result);
			}
		};
	}

	public void Inject(string key)
	{
		serialKey = key;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<TimedMessage> answer)
	{
		_answer = answer;
		return this;
	}
}
