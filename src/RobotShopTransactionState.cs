/// <summary>
/// Mutable record of a shop transaction's ID and type. A new instance starts with ID -1 and type
/// Rent. The copy constructor reads both values from another instance through its getters, and
/// since both are value types, later changes to either object do not affect the other.
/// </summary>
sealed class RobotShopTransactionState
{
    long transactionID;
    private Mothership.RobotShopTransactionType transactionType;

    public RobotShopTransactionState()
    {
        SetTransactionId(-1);
        SetTransactionType(Mothership.RobotShopTransactionType.Rent);
    }

    public RobotShopTransactionState(RobotShopTransactionState source)
    {
        SetTransactionId(source.GetTransactionId());
        SetTransactionType(source.GetTransactionType());
    }

    public long GetTransactionId()
    {
        return transactionID;
    }

    public void SetTransactionId(long value)
    {
        transactionID = value;
    }

    public Mothership.RobotShopTransactionType GetTransactionType()
    {
        return transactionType;
    }

    public void SetTransactionType(Mothership.RobotShopTransactionType value)
    {
        transactionType = value;
    }
}
