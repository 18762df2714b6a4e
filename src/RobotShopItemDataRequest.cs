/*
 * Service request for the robot shop item configuration, usable both as a service request with an
 * answer and as a task that reports completion. ParseData decodes the reply into a
 * GetItemsConfigResponse. It then stores a success callback that marks the task done, sets
 * progress to 1, passes the response to the answer, and finally calls the completion listeners
 * with isDone.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

class RobotShopItemDataRequest : BaseService, IAnswerOnComplete<GetItemsConfigResponse>, IServiceRequest, IGetItemsConfigService, IAbstractTask, ITask
{
	private Action<bool> onComplete;
	private bool is_done;
	private float m_progress;

	public RobotShopItemDataRequest() : base(ServerOperationCode.ROBOTSHOP_LOADITEMDATA)
	{
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	private void AddCompleteListener(Action<bool> value)
	{
			onComplete += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	private void RemoveCompleteListener(Action<bool> value)
	{
			onComplete -= value;
	}

	public bool isDone
	{
		get
		{
			return this.is_done;
		}
	}

	private void SetIsDone(bool value)
	{
		this.is_done = value;
	}

	public float progress
	{
		get
		{
			return this.m_progress;
		}
	}

	private void SetProgress(float value)
	{
		this.m_progress = value;
	}

	/// <summary>
	/// Adds a completion listener and returns this for chaining; listeners receive true once the
	/// success callback runs.
	/// </summary>
	public IAbstractTask OnComplete( Action<bool> action)
	{
		onComplete += action;
		return this;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<GetItemsConfigResponse> a)
	{
		_answer = a;
		return this;
	}

	protected override PlayerIOClient.Message SetupMessage()
	{
		PlayerIOClient.Message m = PlayerIOClient.Message.Create(StringResolver.ResolveString(85248979));

		return m;
	}

	protected override void ParseData(PlayerIOClient.Message m)
	{
		uint n;
		GetItemsConfigResponse response;
		int c, i;
		List<RecordEntry> items;

		response = new GetItemsConfigResponse();

		n = 0;

		items = new List<RecordEntry>();
		// The reply starts with an item count, followed by thirteen fields per item in a fixed
		// order. Example: a count of 2 sits at index 0, the first item at 1 to 13 and the second
		// at 14 to 26, so reading any field out of order shifts every later one.
		for (c = m.GetInt(n++), i = 0; i < c; i++)
		{
			uint itemId, itemValue, icontype, contenttype;
			string cubetypeid, meshnamemale, meshnamefemale, meshaddr, excaliburaddr, wikiurl, iconaddr, audburculaddr;
			bool racing;

			itemId = m.GetUInt(n++);
			itemValue = m.GetUInt(n++);
			cubetypeid = m.GetString(n++);
			meshnamemale = m.GetString(n++);
			meshnamefemale = m.GetString(n++);
			icontype = m.GetUInt(n++);
			contenttype = m.GetUInt(n++);
			meshaddr = m.GetString(n++);
			excaliburaddr = m.GetString(n++);
			wikiurl = m.GetString(n++);
			iconaddr = m.GetString(n++);
			audburculaddr = m.GetString(n++);
			racing = m.GetBoolean(n++);
			RecordEntry item = new RecordEntry(itemId, itemValue, cubetypeid, meshnamemale, meshnamefemale, icontype, contenttype, meshaddr, excaliburaddr, wikiurl, iconaddr, audburculaddr, racing);

			items.Add(item);
		}
		response.items = items;

		_onSuccessCallback = () =>
		{
			var answer = _answer as IServiceAnswer<GetItemsConfigResponse>;
			this.SetIsDone(true);
			this.SetProgress(1f);

			if (answer != null && answer.succeed != null)
			{
				answer.succeed(response);
			}
			if(onComplete != null)
			{
				onComplete(isDone);
			}
		};
	}
}
