/*
 * Singleton that finds or creates a named GameObject and makes sure it carries a
 * MainThreadBehaviour. PushAction forwards actions to that behaviour.
 */
using UnityEngine;
using System;

public sealed class MainThreadCaller
{
	public static MainThreadCaller Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Must run before Instance or PushAction is used. Calling it again replaces the instance but
	/// reuses an existing behaviour.
	/// </summary>
	public static void Init()
	{
		_instance = new MainThreadCaller();

		var main = GameObject.Find(StringResolver.ResolveString(85279524));

		if (main == null)
			main = new GameObject(StringResolver.ResolveString(85279524));

		if ((_instance._mainThreadCalled = main.GetComponent<MainThreadBehaviour>()) == null)
		{
			_instance._mainThreadCalled = main.AddComponent<MainThreadBehaviour>();
		}
	}

	public void PushAction(Action a)
	{
		_mainThreadCalled.Enqueue(a);
	}
	
	MainThreadBehaviour _mainThreadCalled;
	static MainThreadCaller _instance;
}
