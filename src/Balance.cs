/*
 * An amount in the two currencies, soft (RP) and hard (GC). A depot price uses the same shape,
 * with flags for a cube hidden from the depot and one that cannot be bought with GC.
 */
public struct Balance
{
    public uint softCurrency;
    public uint hardCurrency;
    public bool hidden;
    public bool nonPurchasableWithGC;

    public Balance(uint softCurrency, uint hardCurrency)
    {
        this.softCurrency = softCurrency;
        this.hardCurrency = hardCurrency;
        hidden = false;
        nonPurchasableWithGC = false;
    }
}
