/*
 * Service request that completes synchronously. Execute hands the answer the AssetCache cache
 * path, marks the request done with progress 1, and reports success to any OnComplete listeners.
 * No server is contacted, so isDone is already true when Execute returns.
 */
using Svelto.ServiceLayer;
using Svelto.Tasks;
using System;

internal sealed class StringServiceRequest : IAnswerOnComplete<string>, IServiceRequestMarker, IServiceRequest, IAbstractTask, ITask
{
	private IServiceAnswer<string> answer;

	private bool done;

	private float currentProgress;

	public bool isDone
	{
		get
		{
			return done;
		}
	}

	private void SetDone(bool val)
	{
		done = val;
	}

	public float progress
	{
		get
		{
			return currentProgress;
		}
	}

	private void SetProgress(float val)
	{
		currentProgress = val;
	}

	private Action<bool> onComplete;

	public IAbstractTask OnComplete(Action<bool> onComplete)
	{
		this.onComplete += onComplete;
		return this;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<string> answer)
	{
		this.answer = answer;
		return this;
	}

	public void Execute()
	{
		if (answer.succeed != null)
		{
			answer.succeed(AssetCache.cachePath);
		}
		SetDone(val: true);
		SetProgress(1f);
		// onComplete stays null until OnComplete adds a listener, hence the check; listeners are
		// always passed true.
		if (onComplete != null)
		{
			onComplete(true);
		}
	}
}
