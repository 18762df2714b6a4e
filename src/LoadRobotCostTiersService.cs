/*
 * Fetches a list of cost tier entries, each six unsigned values, from the server and caches it for
 * the session in SessionState2.cubeListEntries. Execute skips the request when that cache is
 * already filled. Otherwise base.Execute sends the message built by SetupMessage, and ParseData
 * reads the reply. Both paths end in NotifyAnswer, so SetAnswer must be called before Execute for
 * a result to arrive.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadRobotCostTiersService : BaseService, IAnswerOnComplete<CubeListResponse>, IDataTask, IServiceRequest, IAbstractTask, ITask
{
	public LoadRobotCostTiersService() : base(ServerOperationCode.GENERIC_FAIL)
	{
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	private void AddCompleteListener(Action<bool> value)
	{
		this.onComplete += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	private void RemoveCompleteListener(Action<bool> value)
	{
		this.onComplete -= value;
	}

	public bool isDone
	{
		get
		{
			return this.done;
		}
	}

	private void SetDone(bool value)
	{
		this.done = value;
	}

	public float progress
	{
		get
		{
			return this.currentProgress;
		}
	}

	private void SetProgress(float value)
	{
		this.currentProgress = value;
	}

	public IAbstractTask OnComplete(Action<bool> callback)
	{
		this.onComplete = (Action<bool>)Delegate.Combine(this.onComplete, callback);
		return this;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<CubeListResponse> answer)
	{
		this._answer = answer;
		return this;
	}

	public override void Execute()
	{
		// Any non-null cache, even an empty list, answers without a server round trip.
		if (SessionState2.cubeListEntries != null)
		{
			this.NotifyAnswer(this._answer as IServiceAnswer<CubeListResponse>);
		}
		else
		{
			base.Execute();
		}
	}

	protected override PlayerIOClient.Message SetupMessage()
	{
		return PlayerIOClient.Message.Create(StringResolver.ResolveString(85249023), new object[0]);
	}

	protected override void ParseData(PlayerIOClient.Message msg)
	{
		// The reply is read as a count at index 0, then six uints per entry, so entry i starts at
		// 1 + 6i; a count of 2 reads indices 1–6 and 7–12.
		uint index = 0U;
		List<ValueSet> entries = new List<ValueSet>();
		int count = msg.GetInt(index++);
		for (int i = 0; i < count; i++)
		{
			ValueSet item = new ValueSet();
			item.Value1 = msg.GetUInt(index++);
			item.Value2 = msg.GetUInt(index++);
			item.Value3 = msg.GetUInt(index++);
			item.Value4 = msg.GetUInt(index++);
			item.Value5 = msg.GetUInt(index++);
			item.Value6 = msg.GetUInt(index++);
			entries.Add(item);
		}
		// The cache is shared by every instance, so later Execute calls skip the request.
		SessionState2.cubeListEntries = entries;
		this.NotifyAnswer(this._answer as IServiceAnswer<CubeListResponse>);
	}

	private void NotifyAnswer(IServiceAnswer<CubeListResponse> answer)
	{
		// Without an answer or a success callback, nothing is marked done and onComplete is not
		// raised.
		if (answer != null && answer.succeed != null)
		{
			CubeListResponse response = new CubeListResponse();
			response.costTiers = SessionState2.cubeListEntries;
			this.SetDone(true);
			this.SetProgress(1f);
			answer.succeed(response);
			if (this.onComplete != null)
			{
				this.onComplete(true);
			}
		}
	}

	private Action<bool> onComplete;

	private bool done;

	private float currentProgress;
}
