/*
 * Loads the galaxy cash entry-point table, from the SessionState2 cache when it holds one and from
 * the server otherwise. On either path it marks itself done with progress 1, hands a table built
 * from the cache to the answer's succeed callback, and then calls the OnComplete actions with
 * true. A server response is parsed into a table keyed by each entry's ID and stored in the cache.
 * ClearCashPoints empties the cache, so the next Execute goes back to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadCashPointsRequest : LoadRequestBase, IAnswerOnComplete<GalaxyCashEntryPointTable>, ICashPointsLoader, IServiceRequest, IAbstractTask, ITask
{
    private Action<bool> _onCompletedActions;
    private bool _isCompleted;
    private float _progress;
    
    public LoadCashPointsRequest() : base(ServerOperationCode.LOAD_CASHPOINTS, 0)
    {
    }
    
    public bool isDone
    {
        get { return _isCompleted;}
    }
    
    private void SetCompleteState(bool completed)
    {
        _isCompleted = completed;
    }

    public float progress
    {
        get { return _progress; }
    }
    
    private void SetProgress(float newProgress)
    {
        _progress = newProgress;
    }
    
    public IServiceRequest SetAnswer(IServiceAnswer<GalaxyCashEntryPointTable> answer)
    {
        this.answer = answer;
        return this;
    }

    /// <summary>
    /// Actions add up, and every one registered is called with true on completion.
    /// </summary>
    public IAbstractTask OnComplete(Action<bool> onCompleted)
    {
        _onCompletedActions += onCompleted;
        return this;
    }
    
    protected override byte opCode { get { return 1; } }

    protected override OperationRequest createOperationRequest()
    {
        return new OperationRequest() { Parameters = new Dictionary<byte, object>(), OperationCode = opCode };
    }
    
    public override void Execute()
    {
        // A cached table short-circuits the server request entirely.
        if (SessionState2.GalaxyCash != null)
        {
            var answer = this.answer as IServiceAnswer<GalaxyCashEntryPointTable>;
            
            SetCompleteState(true);
            SetProgress(1f);
            if (answer != null && answer.succeed != null)
                answer.succeed(new GalaxyCashEntryPointTable(SessionState2.GalaxyCash));
            if (_onCompletedActions != null)
                _onCompletedActions(true);
        }
        else
            base.Execute();
    }

    public void ClearCashPoints()
    {
        SessionState2.GalaxyCash = null;
    }
    
    protected override void OnOperationResponse(OperationResponse operationResponse)
    {
        var answer = this.answer as IServiceAnswer<GalaxyCashEntryPointTable>;
        GalaxyCashEntryPointTable table = new GalaxyCashEntryPointTable();

        var data = (Dictionary<string, Hashtable>)operationResponse.Parameters[1];
        
        List<KeyValuePair<string, Hashtable>> orderedList = data.ToList();
        // Entries are ordered by the number after the ENTRY_ prefix, so ENTRY_2 comes before
        // ENTRY_10, which a string sort would reverse. A key whose remainder is not numeric makes
        // Convert throw.
        orderedList.Sort((pair1, pair2) => Convert.ToInt32(pair1.Key.Replace("ENTRY_", string.Empty)) - Convert.ToInt32(pair2.Key.Replace("ENTRY_", string.Empty)));

        foreach (var pair in orderedList)
        {
            // The table is keyed by the entry's ID value as a string, not by its ENTRY_ key. A
            // repeated ID replaces the earlier entry.
            uint id = Convert.ToUInt32(pair.Value["ID"]);
            Hashtable table2 = pair.Value;
            var values = DictionaryStringToString(id, table2);
            table.table[id.ToString()] = values;
        }
        
        // Caching here lets later Execute calls complete without a server round trip.
        SessionState2.GalaxyCash = new GalaxyCashEntryPointTable(table);
        SetCompleteState(true);
        SetProgress(1f);
        if (answer != null && answer.succeed != null)
            answer.succeed(new GalaxyCashEntryPointTable(SessionState2.GalaxyCash));
        if (_onCompletedActions != null)
            _onCompletedActions(true);
    }

    private Dictionary<string, string> DictionaryStringToString(uint key, Hashtable table2)
    {
        // Only the Cash sub-dictionary is read, and each value is stored in its Convert.ToString
        // form.
        var dictionary = new Dictionary<string, object>((Dictionary<string, object>)table2["Cash"]);
        Dictionary<string, string> table = new Dictionary<string, string>();

        foreach (var pair in dictionary)
        {
            table[pair.Key] = Convert.ToString(pair.Value);
        }

        return table;
    }
}
