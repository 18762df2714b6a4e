/*
 * Extends the entity view contract with a way to register a callback for when the view is ready.
 */
#region Using Directives

using System;

#endregion


internal interface IDependentLoadable : IEntityView
{
	void OnReady(Action onReady);
}
