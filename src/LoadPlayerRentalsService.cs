/*
 * Requests the player's rentals from the server and turns the reply into an ItemBatch. ParseData
 * reads the message positionally and builds one slot entry per rental. It then stores a success
 * callback rather than delivering the result at once. When that callback runs, it marks the task
 * done, sets progress to 1, and passes the batch to the answer and then to the completion
 * listeners with true.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using System;

sealed class LoadPlayerRentalsService : BaseService, IAnswerOnComplete<ItemBatch>, IServiceRequest, IAbstractTask, ITask
{
	System.Action<bool> onComplete;

    bool _isDone;

	public LoadPlayerRentalsService() : base(ServerOperationCode.LOAD_PLAYER_RENTALS)
    {
        
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	void AddOnCompleteLocked( System.Action<bool> value )
	{
		onComplete += value;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	void RemoveOnCompleteLocked( System.Action<bool> value )
	{
		onComplete -= value;
	}

    public bool isDone
    {
        get
        {
            return _isDone;
        }
    }

    void SetIsDone( bool value )
    {
        _isDone = value;
    }

    float _progress;
    public float progress
    {
        get
        {
            return _progress;
        }
    }

    void SetProgress( float value )
    {
        _progress = value;
    }

	/// <summary>
	/// Adds the listener and returns this task, so calls can be chained.
	/// </summary>
	public IAbstractTask OnComplete( System.Action<bool> onComplete )
	{
		this.onComplete += onComplete;
		return this;
	}

	public IServiceRequest SetAnswer( IServiceAnswer<ItemBatch> answer )
	{
		_answer = answer;
		return this;
	}

    public void ClearCache()
    {
        SessionState2.eee.Clear();
    }

    protected override Message SetupMessage()
	{
        Message msg = Message.Create(StringResolver.ResolveString(85248030));

        return msg;
    }

	protected override void ParseData( Message data )
    {
        var info = new ItemBatch();

        // One running index is shared by every read, including those inside
        // MessageParser.ReadRecord. The field order here must therefore match the server's layout
        // exactly.
        uint messageCounter = 0;
        {
            // Each rental takes 18 record fields plus 5 fields read here, 23 in all. With 2
            // rentals, the index starts at 1 after the count and ends at 47.
            var rentalCount = data.GetInt(messageCounter++);
            var rentalSet = new System.Collections.Generic.List<GarageSlotData2>();
            for (var index = 0; index < rentalCount; ++index)
            {
                var cubeData = MessageParser.ReadRecord(data, ref messageCounter);
                // The longs are DateTime tick counts.
                DateTime actualStartTime = new DateTime(data.GetLong(messageCounter++));
                DateTime actualEndTime = new DateTime(data.GetLong(messageCounter++));
                bool canRedeemForRealCube = data.GetBoolean(messageCounter++);
                // The owner index is the rental's position in the reply, not a value read from the
                // message.
                uint ownerIndex = Convert.ToUInt32(index);
                bool isCustomizationCube = data.GetBoolean(messageCounter++);
                bool isCustomizationRevertCube = data.GetBoolean(messageCounter++);
                var newObject = new GarageSlotData2(cubeData, actualStartTime, actualEndTime, canRedeemForRealCube, ownerIndex, isCustomizationCube, isCustomizationRevertCube);
                rentalSet.Add(newObject);
            }
            info.items = rentalSet;
        }
    
        // Parsing happens now, but delivery is deferred until this callback is invoked.
        _onSuccessCallback = () =>
        {
            var success = _answer as IServiceAnswer<ItemBatch>;

            SetIsDone(true);
            SetProgress(1);

            // A missing answer, or an answer with no succeed handler, is skipped, and completion
            // listeners are still notified.
            if (success != null && success.succeed != null)
                success.succeed(info);

			if (onComplete != null)
				onComplete(true);
        };
	}
}
