/*
 * Loads the special item list once per session. If SessionState2.specialItems is already cached,
 * it answers the request directly. Otherwise the base service sends the request, and ParseData
 * builds and caches the dictionary. Both paths end in Complete, which marks the task done and
 * tells the OnComplete listeners that it succeeded.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadSpecialItemsService : BaseService, IAnswerOnComplete<Dictionary<uint, ItemData>>, ItemDataRequest, IServiceRequest, IAbstractTask, ITask
{
	private Action<bool> _onComplete;
	private bool _isDone;
	private float _progress;

	public LoadSpecialItemsService() : base(ServerOperationCode.LOAD_SPECIAL_ITEM_LIST)
	{
	}

	public bool isDone
	{
		get { return _isDone; }
		private set { _isDone = value; }
	}

	public float progress
	{
		get { return _progress; }
		private set { _progress = value; }
	}

	public IAbstractTask OnComplete(Action<bool> action)
	{
		_onComplete += action;
		return this;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<Dictionary<uint, ItemData>> answer)
	{
		_answer = answer;
		return this;
	}

	public override void Execute()
	{
		if (SessionState2.specialItems == null)
		{
			base.Execute();
		}
		else
		{
			// Without an answer or a success callback the cached items are not passed on, but the
			// task still completes.
			IServiceAnswer<Dictionary<uint, ItemData>> answer = _answer as IServiceAnswer<Dictionary<uint, ItemData>>;
			if (answer != null && answer.succeed != null)
			{
				answer.succeed(SessionState2.specialItems);
			}
			Complete();
		}
	}

	protected override Message SetupMessage()
	{
		return Message.Create(StringResolver.ResolveString(85248591), new object[0]);
	}

	/// <summary>
	/// The reply holds an int count, followed for each item by a uint ID, two strings and a uint
	/// value, read in that order with a running index. A repeated ID makes Dictionary.Add throw.
	/// </summary>
	protected override void ParseData(Message message)
	{
		Dictionary<uint, ItemData> items = new Dictionary<uint, ItemData>();
		uint index = 0u;
		int count = message.GetInt(index++);
		for (int i = 0; i < count; i++)
		{
			uint itemId = message.GetUInt(index++);
			string first = message.GetString(index++);
			string second = message.GetString(index++);
			uint value = message.GetUInt(index++);
			items.Add(itemId, new ItemData(first, second, value));
		}
		SessionState2.specialItems = items;
		// The success answer is stored in _onSuccessCallback rather than called here.
		_onSuccessCallback = () =>
		{
			IServiceAnswer<Dictionary<uint, ItemData>> answer = _answer as IServiceAnswer<Dictionary<uint, ItemData>>;
			if (answer != null && answer.succeed != null)
			{
				answer.succeed(items);
			}
		};
		Complete();
	}

	private void Complete()
	{
		isDone = true;
		progress = 1f;
		if (_onComplete != null)
		{
			_onComplete(true);
		}
	}
}
