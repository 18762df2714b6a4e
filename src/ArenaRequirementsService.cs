/*
 * Fetches the battle arena requirement and caches it in SessionState2.arenaRequirement, so Execute
 * defers to the base service only while the cache is empty. ParseData fills the cache from the
 * first uint of the message. Both paths end in Complete, which marks the task done and calls every
 * OnComplete callback with true.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using System;

internal sealed class ArenaRequirementsService : BaseService, IAnswerOnComplete<FloatWrapper>, IArenaRequirementsRequest, IServiceRequest, IAbstractTask, ITask
{
	private Action<bool> onComplete;

	public bool isDone { get; private set; }

	public float progress { get; private set; }

	public ArenaRequirementsService() : base(ServerOperationCode.GET_BATTLE_ARENA_REQUIREMENTS)
	{
	}

	public IAbstractTask OnComplete(Action<bool> callback)
	{
		// Using += keeps earlier callbacks, so every registered callback runs on completion.
		this.onComplete += callback;
		return this;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<FloatWrapper> answer)
	{
		this._answer = answer;
		return this;
	}

	public override void Execute()
	{
		if (SessionState2.arenaRequirement == null)
		{
			base.Execute();
		}
		else
		{
			IServiceAnswer<FloatWrapper> serviceAnswer = this._answer as IServiceAnswer<FloatWrapper>;
			if (serviceAnswer != null && serviceAnswer.succeed != null)
			{
				// On a cache hit the answer receives the cached value directly, before Complete
				// runs.
				serviceAnswer.succeed(SessionState2.arenaRequirement);
			}
			this.Complete();
		}
	}

	protected override Message SetupMessage()
	{
		return Message.Create(StringResolver.ResolveString(85249173), new object[0]);
	}

	protected override void ParseData(Message message)
	{
		uint index = 0u;
		uint uInt = message.GetUInt(index++);
		SessionState2.arenaRequirement = new FloatWrapper(uInt);
		// This registers OnSuccess as the success callback instead of answering here, then
		// completes the task.
		this._onSuccessCallback = new Action(this.OnSuccess);
		this.Complete();
	}

	private void Complete()
	{
		this.isDone = true;
		this.progress = 1f;
		if (this.onComplete != null)
		{
			this.onComplete(true);
		}
	}

	private void OnSuccess()
	{
		IServiceAnswer<FloatWrapper> serviceAnswer = this._answer as IServiceAnswer<FloatWrapper>;
		if (serviceAnswer != null && serviceAnswer.succeed != null)
		{
			serviceAnswer.succeed(SessionState2.arenaRequirement);
		}
	}
}
