/// <summary>
/// Satisfies IFlagSetter with a SetFlag that ignores its value.
/// </summary>
internal class NullBoolHandler : IFlagSetter
{
	#region Methods
	public void SetFlag(bool dummyAppPurchased)
	{
	}
	#endregion Methods
}
