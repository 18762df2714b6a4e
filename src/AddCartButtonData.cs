/// <summary>
/// Holds the cube type, currency and quantity for one add-to-cart request.
/// </summary>
public sealed class AddCartButtonData
{
	public CubeTypeID cubeType;
	public CurrencyType currencyType;
	public int numberToAdd;
}
