/// <summary>
/// Answers with the RobotDragData object. It comes from a static cache or, when the cache is empty,
/// from a search of the loaded scene, and a found object is cached for later requests. When nothing
/// is found, the error is logged and passed to the failure behaviour set up with ROBOT_DRAG_ERROR.
/// SetAnswer must be called before Execute.
/// </summary>
internal sealed class RobotDragDataRequest : Svelto.ServiceLayer.IAnswerOnComplete<RobotDragData>, IRobotDragDataRequest, Svelto.ServiceLayer.IServiceRequest
{
    Svelto.ServiceLayer.IServiceAnswer<RobotDragData> _answer;
    Svelto.ServiceLayer.ServiceBehaviour _exceptionBehaviour;

    public RobotDragDataRequest()
    {
        this._exceptionBehaviour = new Svelto.ServiceLayer.ServiceBehaviour(ServerOperationCode.ROBOT_DRAG_ERROR);
    }

    public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<RobotDragData> answer)
    {
        this._answer = answer;

        return this;
    }

    public void Execute()
    {
        if (ResourceCache.CachedRobotDrag == null)
        {
            Load();
        }
        else
        {
            this._answer.succeed(ResourceCache.CachedRobotDrag);
        }
    }

    void Load()
    {
        // When the search finds nothing the cache stays null, so the next request searches again.
        ResourceCache.CachedRobotDrag = UnityEngine.Object.FindObjectOfType(typeof(RobotDragData)) as RobotDragData;
        if (ResourceCache.CachedRobotDrag != null)
        {
            this._answer.succeed(ResourceCache.CachedRobotDrag);
        }
        else
        {
            OnFailedResponse(new System.Exception(StringResolver.ResolveString(85252059)));
        }
    }

    void OnFailedResponse(System.Exception e)
    {
        Utility.Console.LogError(StringResolver.ResolveString(85252081) + e.Message);
        Utility.Console.LogError(StringResolver.ResolveString(85251976) + e.StackTrace);

        this._exceptionBehaviour.Failed(e, this._answer, false);
    }
}
