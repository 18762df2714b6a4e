/*
 * Loads an asset bundle synchronously from the path given to Inject and reports the result two
 * ways: through the service answer set by SetAnswer and through every callback added with
 * OnComplete. Inject and SetAnswer must be called before Execute. Execute resets the done flag and
 * progress, then LoadBundle reads the file and hands the result to OnBundleLoaded, which marks the
 * request done and at progress 1 before any callback runs.
 */
using System;
using Utility;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;
using Console = Utility.Console;

/// <summary>
/// アセットバンドルのロードタスク
/// </summary>
class AssetBundleLoadRequest : IServiceRequest<string>, IAnswerOnComplete<AssetBundle>, AssetBundleLoader, IServiceRequest, IAbstractTask, ITask
{
    string url;
    IServiceAnswer<AssetBundle> answerCallback;
    /// <summary>
    /// Callbacks are combined with +=, so each one registered through OnComplete is invoked;
    /// nothing here removes them.
    /// </summary>
    Action<bool> onComplete;

    public AssetBundleLoadRequest()
    {
        SetDone(false);
        url = null;
    }

    bool done;
    public bool isDone { get { return done; }}

    void SetDone(bool b)
    {
        done = b;
    }

    float prog;
    /// <summary>
    /// Progress only ever takes 0, set by Execute, or 1, set once loading has finished, whether or
    /// not it succeeded.
    /// </summary>
    public float progress { get { return prog; }}

    void SetProgress(float f)
    {
        prog = f;
    }

    public IAbstractTask OnComplete(Action<bool> callback)
    {
        onComplete += callback;
        return this;
    }

    public void Inject(string url)
    {
        this.url = url;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<AssetBundle> answer)
    {
        this.answerCallback = answer;
        return this;
    }

    public void Execute()
    {
        SetDone(false);
        SetProgress(0);
        LoadBundle();
    }

    void LoadBundle()
    {
        var bundleUrl = url;
        // CreateFromFile finishes within this call, so the callbacks in OnBundleLoaded run before
        // Execute returns.
        var assetBundle = AssetBundle.CreateFromFile(bundleUrl);
        OnBundleLoaded(assetBundle, bundleUrl);
    }

    void OnBundleLoaded(AssetBundle assetBundle, string url)
    {
        SetDone(true);
        SetProgress(1);
        // A null bundle means the file could not be loaded: the error is logged, the answer's
        // failed handler gets a ServiceBehaviour tagged LOADING_BUNDLE with the exception
        // attached, OnComplete callbacks get false, and then the same message is thrown to
        // Execute's caller.
        if (assetBundle == null)
        {
            Console.LogError(StringResolver.ResolveString(85251850) + url);
            if (answerCallback != null && answerCallback.failed != null)
            {
                var behaviour = new Svelto.ServiceLayer.ServiceBehaviour(ServerOperationCode.LOADING_BUNDLE)
                {
                    exceptionThrown = new Exception(StringResolver.ResolveString(85251850) + url)
                };
                answerCallback.failed(behaviour);
            }
            if (onComplete != null)
            {
                onComplete (false);
            }
            throw new Exception(StringResolver.ResolveString(85251850) + url);
        }
        else
        {
            // On success the bundle goes to the answer first, then OnComplete callbacks receive
            // true.
            if (answerCallback != null && answerCallback.succeed != null)
            {
                answerCallback.succeed(assetBundle);
            }
            if (onComplete != null)
            {
                onComplete (true);
            }
        }
    }
}
