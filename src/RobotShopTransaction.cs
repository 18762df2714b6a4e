/// <summary>
/// A shop transaction record whose only changeable field is the timestamp. One constructor holds a
/// RecordEntry with no RobotRecord, the other a RobotRecord with no RecordEntry, and every setter
/// except SetTimestamp is private.
/// </summary>
internal class RobotShopTransaction
{
	Mothership.RobotShopTransactionType transactionType;
	RecordEntry item;
	RobotRecord answer;
	System.DateTime timestamp;

	#region Constructor - Destructor
	public RobotShopTransaction(Mothership.RobotShopTransactionType type, RecordEntry inappproduct)
	{
		SetTransactionType(type);
		SetItem(inappproduct);
		SetAnswer(null);
	}

	/// <summary>
	/// The default argument is default(DateTime), which is DateTime.MinValue, the same value the
	/// first constructor leaves in timestamp.
	/// </summary>
	public RobotShopTransaction(Mothership.RobotShopTransactionType type, RobotRecord vcproduct, System.DateTime productTransactionTime = new System.DateTime())
	{
		SetTransactionType(type);
		SetItem(null);
		SetAnswer(vcproduct);
		SetTimestamp(productTransactionTime);
	}

	#endregion

	#region Properties
	public Mothership.RobotShopTransactionType TransactionType()
	{
		return transactionType;	
	}
	private void SetTransactionType(Mothership.RobotShopTransactionType value)
	{
		transactionType = value;	
	}

	public RecordEntry Item()
	{
		return item;	
	}
	private void SetItem(RecordEntry value)
	{
		item = value;	
	}

	public RobotRecord Answer()
	{
		return answer;	
	}
	private void SetAnswer(RobotRecord value)
	{
		answer = value;	
	}

	public System.DateTime Timestamp()
	{
		return timestamp;	
	}
	public void SetTimestamp(System.DateTime value)
	{
		timestamp = value;	
	}

	#endregion
}
