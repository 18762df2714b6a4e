/*
 * Keeps one zoom view per built avatar and routes zoom input and scale to whichever one is active.
 * Views are made in OnAvatarBuilt once OnDependenciesInjected has registered it. A local avatar
 * becomes active at once. Tick keeps the active view while its object stays active in the
 * hierarchy and otherwise picks another. Teardown unregisters and resets every view's zoom.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Svelto.Context;
using Svelto.ES.Legacy;
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class ZoomInputComponent : ComponentBase2, IAuthorityComponent, IInputComponent, IWaitForFrameworkDestruction, IComponent, ITickable, ITickableBase
{
	private DriverZoomView activeInput;

	private Dictionary<DriverZoomView, GameObject> avatarInputs = new Dictionary<DriverZoomView, GameObject>();

	/// <summary>
	/// Starting with an empty delegate means the combined handler is never null.
	/// </summary>
	private Action<HitFlag, float> inputChanged = delegate(HitFlag s, float f)
	{
	};

	[Inject]
	public MachineSetup WorldEvents { private get; set; }

	[Inject]
	public AudioSettings InputDataSource { private get; set; }

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddInputHandler(Action<HitFlag, float> handler)
	{
		this.inputChanged = (Action<HitFlag, float>)Delegate.Combine(this.inputChanged, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveInputHandler(Action<HitFlag, float> handler)
	{
		this.inputChanged = (Action<HitFlag, float>)Delegate.Remove(this.inputChanged, handler);
	}

	public float GetActiveScale()
	{
		if (this.activeInput != null)
		{
			return this.activeInput.GetScale();
		}
		// With no active view the scale is neutral, 1.
		return 1f;
	}

	public void OnDependenciesInjected()
	{
		this.WorldEvents.AddBuiltListener(new Action<GameObject, MachineSetupData, bool>(this.OnAvatarBuilt));
	}

	public void OnFrameworkDestroyed()
	{
		if (this.WorldEvents != null)
		{
			// A new delegate for the same target and method compares equal, so this removes the
			// one added earlier.
			this.WorldEvents.RemoveBuiltListener(new Action<GameObject, MachineSetupData, bool>(this.OnAvatarBuilt));
		}
		foreach (KeyValuePair<DriverZoomView, GameObject> current in this.avatarInputs)
		{
			current.Key.ResetZoom();
		}
	}

	public void HandleCharacterInput(InputCharacterData data)
	{
		if (this.activeInput != null)
		{
			this.activeInput.HandleInput(data);
		}
	}

	public void Tick(float dt)
	{
		bool flag = true;
		GameObject gameObject;
		if (this.activeInput != null && this.avatarInputs.TryGetValue(this.activeInput, out gameObject) && gameObject.activeInHierarchy)
		{
			flag = false;
		}
		if (flag)
		{
			// Dictionary order is not defined, so which active avatar wins is arbitrary; if none
			// is active, the old view stays.
			foreach (KeyValuePair<DriverZoomView, GameObject> current in this.avatarInputs)
			{
				if (current.Value.activeInHierarchy)
				{
					this.activeInput = current.Key;
					break;
				}
			}
		}
	}

	private void OnAvatarBuilt(GameObject avatarGameObject, MachineSetupData behaviours, bool isLocalAvatar)
	{
		// Delegates are immutable, so this view keeps the handler list as it is now and misses
		// handlers added later.
		DriverZoomView input = new DriverZoomView(avatarGameObject, this.inputChanged, this.InputDataSource.IsVibrationEnabled());
		if (isLocalAvatar)
		{
			this.activeInput = input;
		}
		this.avatarInputs[input] = avatarGameObject;
	}
}
