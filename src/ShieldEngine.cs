/*
 * Engine that collects the ShieldComponents it is given and switches their shields when a player's
 * shield state changes. A change for a player found by IsPlayerAt affects only non-enemy shields,
 * and any other player id affects only enemy shields. It subscribes to the state source after
 * injection and unsubscribes when the framework is destroyed.
 */
using System;
using System.Collections.Generic;
using Svelto.Context;
using Svelto.ES.Legacy;
using Svelto.IoC;

internal sealed class ShieldEngine : ComponentBase2, IWaitForFrameworkDestruction, IEngine
{
	private BoolArrayObserver shieldStateSource;

	private TargetAssignments shieldQuery;

	private List<ShieldComponent> shields = new List<ShieldComponent>();

	[Inject]
	internal BoolArrayObserver ShieldStateSource
	{
		private get
		{
			return shieldStateSource;
		}
		set
		{
			shieldStateSource = value;
		}
	}

	[Inject]
	internal TargetAssignments ShieldQuery
	{
		private get
		{
			return shieldQuery;
		}
		set
		{
			shieldQuery = value;
		}
	}

	public void OnDependenciesInjected()
	{
		ShieldStateSource.Subscribe(OnShieldStateChanged);
	}

	public void OnFrameworkDestroyed()
	{
		ShieldStateSource.Unsubscribe(OnShieldStateChanged);
	}

	private void OnShieldStateChanged(int playerId, bool enabled)
	{
		// For example, state (5, true) with player 5 not found enables every enemy shield.
		bool isEnemy = !ShieldQuery.IsPlayerAt(playerId);
		for (int i = 0; i < shields.Count; i++)
		{
			if (shields[i].isEnemy == isEnemy)
			{
				shields[i].EnableShield(enabled);
			}
		}
	}

	public Type[] AcceptedComponents()
	{
		return new Type[1] { typeof(ShieldComponent) };
	}

	public void Add(IComponent component)
	{
		shields.Add(component as ShieldComponent);
	}

	public void Remove(IComponent component)
	{
		shields.Remove(component as ShieldComponent);
	}
}
