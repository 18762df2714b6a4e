/*
 * Base class for server-request tasks. When a reply message arrives, ParseData ignores its
 * contents and marks the task done with progress 1. It then invokes every handler added through
 * OnComplete, always passing true.
 */
using System;
using Services.Web.PlayerIO;
using Svelto.Tasks;

internal abstract class AsyncTaskBase : BaseService, IAbstractTask, ITask
{
	private Action<bool> _onComplete;
	private bool _isDone;
	private float _progress;

	protected AsyncTaskBase(Enum operation) : base(operation)
	{
	}

	protected AsyncTaskBase(Enum operation, int value) : base(operation, value)
	{
	}

	protected AsyncTaskBase()
	{
	}

	public bool isDone { get { return _isDone; } }
	private void SetIsDone(bool isDone) { _isDone = isDone; }

	public float progress { get { return _progress; } }
	private void SetProgress(float progress) { _progress = progress; }

	public IAbstractTask OnComplete(Action<bool> action)
	{
		// Handlers accumulate with +=, so calling OnComplete twice registers both. Returning this
		// allows chained calls.
		_onComplete += action;
		return this;
	}

	protected override void ParseData(PlayerIOClient.Message message)
	{
		OnCompleteCallback();
	}

	private void OnCompleteCallback()
	{
		SetIsDone(true);
		SetProgress(1f);

		// The delegate stays null until some handler is added, so a task with no listeners just
		// records completion.
		if (_onComplete != null)
			_onComplete(true);
	}
}
