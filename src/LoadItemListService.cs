/// <summary>
/// Requests one page of community shop items from the server. Inject keeps its own filter, and
/// SetupMessage writes that filter's fields into a PlayerIO message in a fixed order. ParseData
/// reads back a count followed by that many robot records, wraps each one as a CommunityItemModel,
/// and parks the page in a nested handler. It then stores the handler's Complete as the success
/// callback. Complete marks the task done with progress 1, hands the page to the answer's succeed
/// delegate, and calls the OnComplete listeners with true.
/// </summary>
internal sealed class LoadItemListService : Services.Web.PlayerIO.BaseService, Svelto.ServiceLayer.IAnswerOnComplete<ItemPageResponse>, Svelto.ServiceLayer.IServiceRequest<RobotSearchFilter>, ItemPageRequest, Svelto.ServiceLayer.IServiceRequest, Svelto.Tasks.IAbstractTask, Svelto.Tasks.ITask {
	private RobotSearchFilter _filter;
	private System.Action<bool> _onComplete;
	private bool _isDone;
	private float _progress;
    public LoadItemListService() : base(ServerOperationCode.NEWROBOTSHOP_LOADITEMLIST) {
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    private void AddOnComplete(System.Action<bool> callback) {
        _onComplete += callback;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    private void RemoveOnComplete(System.Action<bool> callback) {
        _onComplete -= callback;
    }
    public bool isDone {
		get {
			return _isDone;
        }
    }
    private void SetDone(bool done) {
        _isDone = done;
    }
    public float progress {
		get {
			return _progress;
        }
    }
    private void SetProgress(float value) {
        _progress = value;
    }
    /// <summary>
    /// Returns this so that calls can be chained. In this class, listeners are invoked only from
    /// ItemListResponseHandler.Complete, and always with true.
    /// </summary>
    public Svelto.Tasks.IAbstractTask OnComplete(System.Action<bool> callback) {
        _onComplete += callback;
        return this;
    }
    public void Inject(RobotSearchFilter filter) {
        // Holds a new RobotSearchFilter built from the argument rather than the caller's instance.
        _filter = new RobotSearchFilter(filter);
    }
    public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<ItemPageResponse> answer) {
        _answer = answer;
        return this;
    }
    /// <summary>
    /// The server reads the fields in this exact order: page index, page size, robot count, each
    /// robot as an int, only-available flag, sort mode, min and max level, search text, search
    /// field, search mode, include-all flag.
    /// </summary>
    protected override PlayerIOClient.Message SetupMessage() {
        PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringResolver.ResolveString(85248798), new object[0]);
        message.Add(_filter.GetPageIndex());
        message.Add(_filter.GetPageSize());
        // The count goes before the robot entries so the reader knows how many ints follow. An
        // empty list writes 0 and no entries.
        message.Add(_filter.GetRobots().Count);
        for (int i = 0; i < _filter.GetRobots().Count; i++) {
            message.Add((int)_filter.GetRobots()[i]);
        }
        message.Add(_filter.GetOnlyAvailable());
        message.Add((int)_filter.GetSortMode());
        message.Add(_filter.GetMinLevel());
        message.Add(_filter.GetMaxLevel());
        message.Add(_filter.GetSearchText());
        message.Add((int)_filter.GetSearchField());
        message.Add((int)_filter.GetSearchMode());
        message.Add(_filter.GetIncludeAll());
        return message;
    }
    protected override void ParseData(PlayerIOClient.Message message) {
        ItemListResponseHandler handler = new ItemListResponseHandler();
        handler.owner = this;
        handler.answer = new ItemPageResponse();
        // ReadRecord takes index by ref and moves it past one record's fields, so records must be
        // read in order.
        uint index = 0u;
        System.Collections.Generic.List<CommunityItemModel> items = new System.Collections.Generic.List<CommunityItemModel>();
        // The first field is the record count. A count of 0 gives an empty entries list.
        int count = message.GetInt(index++);
        for (int i = 0; i < count; i++) {
            RobotRecord record = MessageParser.ReadRecord(message, ref index);
            CommunityItemModel item = new CommunityItemModel(record);
            items.Add(item);
        }
        handler.answer.entries = items;
        // Parsing does not deliver the answer itself. The handler's Complete becomes the
        // parameterless success callback.
        _onSuccessCallback = new System.Action(handler.Complete);
    }
    /// <summary>
    /// Captures the parsed page and its owning service, so that completion can run later as an
    /// Action with no arguments.
    /// </summary>
    private sealed class ItemListResponseHandler {
        internal ItemPageResponse answer;
        internal LoadItemListService owner;
        public ItemListResponseHandler() {
        }
        internal void Complete() {
            // _answer comes from SetAnswer. If none was set, or it has no succeed delegate, the
            // page is dropped, but done, progress and OnComplete are still updated.
            Svelto.ServiceLayer.IServiceAnswer<ItemPageResponse> serviceAnswer = owner._answer as Svelto.ServiceLayer.IServiceAnswer<ItemPageResponse>;
            owner.SetDone(true);
            owner.SetProgress(1f);
            if (serviceAnswer != null && serviceAnswer.succeed != null) {
                serviceAnswer.succeed(answer);
            }
            if (owner._onComplete != null) {
                owner._onComplete(true);
            }
        }
    }
}
