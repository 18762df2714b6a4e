/*
 * Loads the level-up table, reusing a session-wide cached list when one exists and otherwise
 * asking the server. OnOperationResponse sorts the reply's level keys numerically and parses each
 * entry into LevelUpData in that order. It then caches the list and passes a copy to the answer's
 * success callback before firing the completion handlers. ClearCachedResult drops the cache so
 * that the next Execute queries the server.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using SocialServiceLayer;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal sealed class LoadPlayerLevelDataRequest : LoadRequestBase, IAnswerOnComplete<List<LevelUpData>>, LevelUpRequest
{
    private event Action<bool> _onComplete;
    private bool _isDone;
    private float _progress;
    
    public LoadPlayerLevelDataRequest() : base(ServerOperationCode.LOAD_PLAYERLEVELDATA, 0) { }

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
    
    public IServiceRequest SetAnswer(IServiceAnswer<List<LevelUpData>> answer)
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


    protected override byte opCode   { get { return 3; } }
    protected override OperationRequest createOperationRequest()
                                     { return new OperationRequest { OperationCode = opCode, Parameters = new Dictionary<byte, object>() }; }
    

    /// <summary>
    /// On a cache hit the request finishes synchronously, with the flags set before the callbacks
    /// run. Otherwise the base class sends the request.
    /// </summary>
    public override void Execute()
    {
        if (SessionState2._cachedLevelUpFromServer != null)
        {
            IServiceAnswer<List<LevelUpData>> answer = this.answer as IServiceAnswer<List<LevelUpData>>;

            _isDone = true;
            _progress = 1;

            // The caller gets a fresh copy, so changing it cannot alter the cached list.
            if (answer != null && answer.succeed != null)
                answer.succeed(new List<LevelUpData>(SessionState2._cachedLevelUpFromServer));

            if (_onComplete != null)
                _onComplete(true);
        }
        else
            base.Execute();
    }

    public void ClearCachedResult()
    {
        SessionState2._cachedLevelUpFromServer = null;
    }

    protected override void OnOperationResponse(OperationResponse operationResponse)
    {
        IServiceAnswer<List<LevelUpData>> answer = this.answer as IServiceAnswer<List<LevelUpData>>;
        List<LevelUpData> levelUpList = new List<LevelUpData>();

        // Keys are level numbers stored as strings. The numeric comparer puts "2" before "10",
        // where ordinal string order would put "10" first. A key that is not an integer makes
        // Convert.ToInt32 throw while the sorted dictionary is being built.
        var tempSortDictionary = new SortedDictionary<string, Hashtable>((Dictionary<string, Hashtable>)operationResponse.Parameters[(byte)1], new AscendingOrderComparer());
        foreach (var keyValuePair in tempSortDictionary)
        {
            uint level = Convert.ToUInt32(keyValuePair.Key);
            Hashtable table = keyValuePair.Value;

            LevelUpData levelUpData = parseLevelUpData(level, table);
            levelUpList.Add(levelUpData);
        }
        
        _isDone = true;
        _progress = 1;
        // The cache keeps its own copy, separate from the list that was just built.
        SessionState2._cachedLevelUpFromServer = new List<LevelUpData>(levelUpList);
        
        if (answer != null && answer.succeed != null)
            answer.succeed(new List<LevelUpData>(SessionState2._cachedLevelUpFromServer));
        
        if (_onComplete != null)
            _onComplete(true);
    }
    
    private LevelUpData parseLevelUpData(uint level, Hashtable hashtable)
    {
        // Fields missing from the table stay 0.
        uint quantity = 0;
        uint hardPrice = 0;

        if (hashtable.ContainsKey(StringResolver.ResolveString(85250054)))
            quantity = Convert.ToUInt32(hashtable[StringResolver.ResolveString(85250054)]);

        if (hashtable.ContainsKey(StringResolver.ResolveString(85250092)))
            hardPrice = Convert.ToUInt32(hashtable[StringResolver.ResolveString(85250092)]);
        
        return new LevelUpData(quantity, hardPrice);
    }

    private sealed class AscendingOrderComparer : IComparer<string>
    {
        /// <summary>
        /// Orders keys by subtracting their parsed integers. For example, "3" against "12" gives
        /// -9, so "3" sorts first.
        /// </summary>
        public int Compare(string x, string y)
        {
            int first = Convert.ToInt32(x);
            int second = Convert.ToInt32(y);
            return first - second;
        }
    }
}
