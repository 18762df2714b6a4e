/*
 * Service request that sends a parameterless server-time message and returns two floats. ParseData
 * reads them from message slots 0 and 1 and stores a success callback, which hands them as a
 * two-element array to the answer set by SetAnswer.
 */
using System;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class ServerTimeRequest : BaseService, IAnswerOnComplete<float[]>, IServerTimeRequest, IServiceRequest
{
	public ServerTimeRequest() : base(ServerOperationCode.RETRIEVE_SERVER_TIME_FAILED)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<float[]> answer)
	{
		this._answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		Message message = Message.Create(StringResolver.ResolveString(85250040), new object[0]);
		return message;
	}

	protected override void ParseData(Message message)
	{
		ServerTimeRequest.ServerTimeCallbackState state = new ServerTimeRequest.ServerTimeCallbackState();
		state.owner = this;
		state.firstValue = message.GetFloat(0u);
		state.secondValue = message.GetFloat(1u);
		this._onSuccessCallback = new Action(state.InvokeSuccess);
	}

	private sealed class ServerTimeCallbackState
	{
		internal float firstValue;

		internal float secondValue;

		internal ServerTimeRequest owner;

		internal void InvokeSuccess()
		{
			// Nothing is delivered if no answer of this type was set or if it has no success
			// handler.
			IServiceAnswer<float[]> answer = this.owner._answer as IServiceAnswer<float[]>;
			if (answer != null && answer.succeed != null)
			{
				answer.succeed(new float[]
				{
					this.firstValue,
					this.secondValue
				});
			}
		}
	}
}
