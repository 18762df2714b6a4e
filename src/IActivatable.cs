/*
 * Contract for objects that can be switched on or off by a single boolean.
 */
#region Using Directives


#endregion


internal interface IActivatable
{
	void SetActive(bool active);
}
