/// <summary>
/// Plain data for one shop entry, with public mutable fields.
/// </summary>
internal sealed class ShopEntryData {
	public uint ItemId;
	public bool IsFeatured;
	public bool IsNew;
	public uint Price;
	public float Weight;
    public ShopEntryData() {
    }
}
