/*
 * Contract that reports whether a value is available, returns it untyped, and can reset.
 */
#region Using Directives


#endregion


internal interface IValueProvider
{
	bool IsAvailable();
	object GetValue();
	void Reset();
}
