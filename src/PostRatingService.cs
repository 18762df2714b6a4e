/*
 * Posts a rating of three unsigned values plus the client build to the server, and reports the
 * boolean reply both to the service answer and to OnComplete listeners. Inject must run before
 * Execute, since SetupMessage reads the stored rating.
 */
using System;
using Services.Web.PlayerIO;
using PlayerIOClient;
using Svelto.DataStructures;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class PostRatingService : BaseService, Svelto.ServiceLayer.IAnswerOnComplete<bool>, Svelto.ServiceLayer.IServiceRequest<UintTriple>, IPostRatingRequest, Svelto.ServiceLayer.IServiceRequest, Svelto.Tasks.IAbstractTask, Svelto.Tasks.ITask
{
    public PostRatingService() : base(ServerOperationCode.NEWROBOTSHOP_POSTRATING) {
    }

    private UintTriple _rating;
    private event System.Action<bool> _onComplete;

    public bool isDone { get; private set; }
    public float progress { get; private set; }

    public Svelto.Tasks.IAbstractTask OnComplete(System.Action<bool> a)
    {
        _onComplete += a;
        return this;
    }

    public void Inject(UintTriple a)
    {
        // Copies the three values into a fresh UintTriple, so the request keeps its own instance.
        _rating = new UintTriple();
        _rating.First = a.First;
        _rating.Second = a.Second;
        _rating.Third = a.Third;
    }

    public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<bool> a)
    {
        _answer = a;
        return this;
    }

    override protected Message SetupMessage() {
        Message message = PlayerIOClient.Message.Create(StringResolver.ResolveString(85247386));
        message.Add(_rating.First);
        message.Add(_rating.Second);
        message.Add(_rating.Third);
        message.Add(GA.SettingsGA.Build);
        return message;
    }

    override protected void ParseData(Message a) {
        uint index = 0;
        
        bool result = a.GetBoolean(index++);
        
        // The reply is only stored in a callback here; isDone, progress and the answer are set
        // when the base service runs _onSuccessCallback. OnComplete listeners always get true,
        // whatever boolean the server sent.
        _onSuccessCallback = () => {
            Svelto.ServiceLayer.IServiceAnswer<bool> answer = _answer as Svelto.ServiceLayer.IServiceAnswer<bool>;
            this.isDone = true;
            this.progress = 1f;
            if (answer != null && answer.succeed != null) {
                answer.succeed(result);
            }
            
            if (_onComplete != null) _onComplete(true);
        };
    }
}
