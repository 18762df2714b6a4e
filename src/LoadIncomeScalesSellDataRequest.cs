/*
 * Loads the income sell scale, serving it from session-wide caches when it can and otherwise
 * sending a request to the server. Execute tries the cached float first, then the cached raw
 * response dictionary, and only then calls base.Execute. Both cache paths finish synchronously
 * inside Execute. OnOperationResponse parses the reply, fills both caches and reports success.
 * ClearCachedData empties both caches so that the next Execute goes to the server again.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using SocialServiceLayer;
using Svelto.ServiceLayer;
using Svelto.Tasks;

//-- Parameters
using IncomeDictionary = System.Collections.Generic.Dictionary<string, ExitGames.Client.Photon.Hashtable>;

internal sealed class LoadIncomeScalesSellDataRequest : LoadRequestBase, IAnswerOnComplete<ResearchData>, ResearchRequest
{
    /// <summary>
    /// This is a multicast event. Each OnComplete call adds another handler, and every handler is
    /// invoked with true when a result is delivered.
    /// </summary>
    private event Action<bool> _onComplete;
    private bool _isDone;
    private float _progress;

    public LoadIncomeScalesSellDataRequest() : base(ServerOperationCode.LOAD_INCOME_SCALES_SELL_DATA, 0) { }

//--- IServiceRequest implementation ---//
#region IServiceRequest members
    
    public bool isDone                                            
    {
        get
        {
            return _isDone;
        }
        private set
        {
            _isDone = value;
        }
    }

    public float progress                                        
    {
        get
        {
            return _progress;
        }
        private set
        {
            _progress = value;
        }
    }
    
    #endregion

//--- IAnswerOnComplete implementation ---//
#region IAnswerOnComplete members
    
    public IServiceRequest SetAnswer(IServiceAnswer<ResearchData> answer)
    {
        this.answer = answer;

        return this;
    }

    public IAbstractTask OnComplete(Action<bool> onComplete)
    {
        _onComplete += onComplete;

        return this;
    }

#endregion

    protected override byte opCode   { get { return 5; } }
    protected override OperationRequest createOperationRequest()
                                     { return new OperationRequest { OperationCode = opCode, Parameters = new Dictionary<byte, object>() }; }

    public override void Execute()
    {
        // First path: a value parsed earlier is reused without reading the dictionary.
        if (SessionState2._cachedIncomeScaleSell != null)
        {
            IServiceAnswer<ResearchData> answer = this.answer as IServiceAnswer<ResearchData>;
            ResearchData incomeScaleSell = new ResearchData();
            incomeScaleSell.scaleSell = SessionState2._cachedIncomeScaleSell.Value;

            // Both flags are set before the callbacks run, so a handler that checks isDone already
            // sees the request as finished.
            _isDone = true;
            _progress = 1;

            if (answer != null && answer.succeed != null)
                answer.succeed(incomeScaleSell);
            
            if (_onComplete != null)
                _onComplete(true);
        }
        else if (SessionState2._cachedIncomeScaleFactor != null && ((IncomeDictionary)SessionState2._cachedIncomeScaleFactor).ContainsKey(StringResolver.ResolveString(85250075)))
        {
            // Second path: reached when the float cache is empty but the raw dictionary is cached
            // and holds the entry. The value is read from the nested table and converted through
            // double to float.
            IServiceAnswer<ResearchData> answer = this.answer as IServiceAnswer<ResearchData>;
            ResearchData incomeScaleSell = new ResearchData();
            incomeScaleSell.scaleSell = (float)Convert.ToDouble(SessionState2._cachedIncomeScaleFactor[StringResolver.ResolveString(85250075)][StringResolver.ResolveString(85250058)]);

            _isDone = true;
            _progress = 1;

            if (answer != null && answer.succeed != null)
                answer.succeed(incomeScaleSell);
            
            if (_onComplete != null)
                _onComplete(true);
        }
        else
            base.Execute();
    }

    /// <summary>
    /// Only the static caches are reset. This request's own isDone and progress keep their values.
    /// </summary>
    public void ClearCachedData()
    {
        SessionState2._cachedIncomeScaleFactor = null;
        SessionState2._cachedIncomeScaleSell = null;
    }

    protected override void OnOperationResponse(OperationResponse operationResponse)
    {
        IServiceAnswer<ResearchData> answer = this.answer as IServiceAnswer<ResearchData>;
        ResearchData incomeScaleSell = parseIncomeScaleSell((IncomeDictionary)operationResponse.Parameters[(byte)1]);
        
        _isDone = true;
        _progress = 1;

        // Both caches are filled from the same response. The float cache is taken from the parsed
        // result, so it holds ResearchData's default when the entry was missing.
        SessionState2._cachedIncomeScaleFactor = (IncomeDictionary)operationResponse.Parameters[(byte)1];
        SessionState2._cachedIncomeScaleSell = incomeScaleSell.scaleSell;

        if (answer != null && answer.succeed != null)
            answer.succeed(incomeScaleSell);
        
        if (_onComplete != null)
            _onComplete(true);
    }
    
    private ResearchData parseIncomeScaleSell(IncomeDictionary incomeList)
    {
        ResearchData incomeScaleSell = new ResearchData();

        // When the outer key is absent, scaleSell stays at whatever a new ResearchData holds.
        if (incomeList.ContainsKey(StringResolver.ResolveString(85250075)))
            incomeScaleSell.scaleSell = (float)Convert.ToDouble(incomeList[StringResolver.ResolveString(85250075)][StringResolver.ResolveString(85250058)]);

        return incomeScaleSell;
    }

}
