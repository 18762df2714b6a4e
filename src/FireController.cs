/*
 * Drives beam weapons from a machine's two fire inputs. Weapons arrive through OnWeaponRegistered
 * and OnWeaponUnregistered, and only NanoBeamWeapon instances are kept. Each Tick finds an
 * IMachineControl on the machine and rebuilds the active set if the list changed. It then turns
 * the fire1 and fire2 axes into Pressed, Held, Released or Idle states and passes load, reload and
 * fire flags to the active beams. Other weapons only consult MayFire, which checks the cooldown.
 * onFirstAdded runs whenever a weapon is registered while the beam list is empty, and onAllRemoved
 * whenever an unregistration leaves it empty.
 */
using Svelto.DataStructures;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

internal class FireController : ControllerBase, SceneEvents
{
	/// <summary>
	/// Per-button edge state recomputed each frame: Pressed only on the first frame the axis is
	/// above zero, Held while it stays there, Released on the one frame after it drops, Idle
	/// otherwise.
	/// </summary>
	private enum FireState
	{
		Pressed = 0,
		Held = 1,
		Released = 2,
		Idle = 3
	}

	private IMachineControl machineControl;

	private float delay;

	private FireState primaryState = FireState.Idle;

	private FireState secondaryState = FireState.Idle;

	/// <summary>
	/// Holds every registered beam; UnorderredRemove may change the order. activeWeapons is the
	/// subset, at most six, that FireWeapons actually updates.
	/// </summary>
	private FasterList<NanoBeamWeapon> weapons = new FasterList<NanoBeamWeapon>();

	private HashSet<NanoBeamWeapon> activeWeapons = new HashSet<NanoBeamWeapon>();

	/// <summary>
	/// Set on add and remove so the next ProcessFrame rebuilds activeWeapons once, instead of
	/// rebuilding it every frame.
	/// </summary>
	private bool weaponsDirty;

	private Action onAllRemoved = delegate
	{
	};

	private Action onFirstAdded = delegate
	{
	};

	public void AddOnEnded(Action listener)
	{
		RegisterAllRemovedCallback(listener);
	}

	/// <summary>
	/// Synchronized locks this instance so concurrent additions to and removals from the delegate
	/// field are serialised.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RegisterAllRemovedCallback(Action callback)
	{
		onAllRemoved += callback;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void UnregisterAllRemovedCallback(Action callback)
	{
		onAllRemoved -= callback;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RegisterFirstAddedCallback(Action callback)
	{
		onFirstAdded += callback;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void UnregisterFirstAddedCallback(Action callback)
	{
		onFirstAdded -= callback;
	}

	public void SetMachineControl(IMachineControl mcCTRL)
	{
		machineControl = mcCTRL;
	}

	private IMachineControl GetMachineControl()
	{
		return machineControl;
	}

	public void AddItem(WeaponController participant)
	{
		// Checked before the add and counting beams only, so registering a non-beam weapon while
		// no beams are held also raises onFirstAdded.
		if (GetItemCount() == 0)
		{
			onFirstAdded();
		}
		// the beams fire from here; the other weapons ask only whether they may fire
		if (participant is NanoBeamWeapon)
		{
			weapons.Add((NanoBeamWeapon)participant);
		}
		weaponsDirty = true;
	}

	public void RemoveItem(WeaponController participant)
	{
		// The as cast gives null for any participant that is not a NanoBeamWeapon; the dirty flag
		// is set either way.
		weapons.UnorderredRemove(participant as NanoBeamWeapon);
		weaponsDirty = true;
		if (GetItemCount() == 0)
		{
			onAllRemoved();
		}
	}

	public void OnSlotChanged(int num)
	{
	}

	/// <summary>
	/// Returns true here and is virtual. When an override returns false, ProcessFrame winds both
	/// buttons down and MayFire refuses.
	/// </summary>
	public virtual bool CanSwitchState(WeaponController entityParticipant)
	{
		return true;
	}

	public void OnReset()
	{
	}

	public void ProcessFrame(GameObject machine)
	{
		// The control is looked up lazily on the machine's components and then cached; while none
		// is found, every frame does nothing.
		if (GetMachineControl() == null)
		{
			FindMachineControl(machine);
		}
		if (GetMachineControl() == null)
		{
			return;
		}
		if (weaponsDirty)
		{
			RefreshActiveWeapons();
		}
		if (weapons.Count > 0)
		{
			// When switching is refused, a button that was firing gets one Released frame, which
			// dispatches reload, and then goes Idle; input is ignored meanwhile.
			if (!CanSwitchState(null))
			{
				primaryState = (IsFiring(primaryState) ? FireState.Released : FireState.Idle);
				secondaryState = (IsFiring(secondaryState) ? FireState.Released : FireState.Idle);
			}
			else
			{
				UpdateFireStates();
			}
			DispatchFire();
		}
	}

	public void OnCleanup()
	{
	}

	private bool IsFiring(FireState fsm)
	{
		return fsm == FireState.Pressed || fsm == FireState.Held;
	}

	private void UpdateFireStates()
	{
		// Example with fire1 held for three frames then let go: Idle, Pressed, Held, Held,
		// Released, Idle.
		if (IsPrimaryPressed() && !IsFiring(primaryState))
		{
			primaryState = FireState.Pressed;
		}
		else if (IsPrimaryPressed() && IsFiring(primaryState))
		{
			primaryState = FireState.Held;
		}
		else if (!IsPrimaryPressed() && IsFiring(primaryState))
		{
			primaryState = FireState.Released;
		}
		else
		{
			primaryState = FireState.Idle;
		}
		if (IsSecondaryPressed() && !IsFiring(secondaryState))
		{
			secondaryState = FireState.Pressed;
		}
		else if (IsSecondaryPressed() && IsFiring(secondaryState))
		{
			secondaryState = FireState.Held;
		}
		else if (!IsSecondaryPressed() && IsFiring(secondaryState))
		{
			secondaryState = FireState.Released;
		}
		else
		{
			secondaryState = FireState.Idle;
		}
	}

	private void DispatchFire()
	{
		// Primary takes priority: secondary is looked at only when primary is Idle. Primary states
		// dispatch with shouldFire false, secondary with shouldFire true. Pressed maps to load,
		// Held to neither flag, Released to reload.
		if (primaryState == FireState.Idle)
		{
			if (secondaryState == FireState.Pressed)
			{
				FireWeapons(shouldLoad: true, shouldReload: false, shouldFire: true);
			}
			else if (secondaryState == FireState.Held)
			{
				FireWeapons(shouldLoad: false, shouldReload: false, shouldFire: true);
			}
			else if (secondaryState == FireState.Released)
			{
				FireWeapons(shouldLoad: false, shouldReload: true, shouldFire: true);
			}
		}
		else if (primaryState == FireState.Pressed)
		{
			FireWeapons(shouldLoad: true, shouldReload: false, shouldFire: false);
		}
		else if (primaryState == FireState.Held)
		{
			FireWeapons(shouldLoad: false, shouldReload: false, shouldFire: false);
		}
		else if (primaryState == FireState.Released)
		{
			FireWeapons(shouldLoad: false, shouldReload: true, shouldFire: false);
		}
	}

	private void RefreshActiveWeapons()
	{
		activeWeapons.Clear();
		// Only the first six beams in list order are driven; any beyond that receive no updates
		// until earlier ones are removed.
		for (int i = 0; i < 6 && i < weapons.Count; i++)
		{
			activeWeapons.Add(weapons[i]);
		}
		weaponsDirty = false;
	}

	private void FireWeapons(bool shouldLoad, bool shouldReload, bool shouldFire)
	{
		foreach (NanoBeamWeapon item in activeWeapons)
		{
			// On a Held frame, when neither load nor reload is set, a beam whose IsActive() is
			// false is passed load true, as on a Pressed frame.
			if (!item.IsActive() && !shouldLoad && !shouldReload)
			{
				item.UpdateBeamWithFlags(true, shouldReload, shouldFire);
			}
			else
			{
				item.UpdateBeamWithFlags(shouldLoad, shouldReload, shouldFire);
			}
		}
	}

	private bool IsPrimaryPressed()
	{
		// Any positive axis value counts as pressed; zero or below counts as released.
		return GetMachineControl().fire1 > 0f;
	}

	private bool IsSecondaryPressed()
	{
		return GetMachineControl().fire2 > 0f;
	}

	private void FindMachineControl(GameObject mc)
	{
		// The first MonoBehaviour implementing IMachineControl wins; if none does, the control
		// stays null and is sought again next frame.
		MonoBehaviour[] components = mc.GetComponents<MonoBehaviour>();
		foreach (MonoBehaviour monoBehaviour in components)
		{
			if (monoBehaviour is IMachineControl)
			{
				SetMachineControl(monoBehaviour as IMachineControl);
				break;
			}
		}
	}

	/// <summary>
	/// Delays, reserve count and the lock, availability and ready flags are fixed values here. Only
	/// delay is settable, and GetTotalChargeTime reports it.
	/// </summary>
	public float GetPrimaryDelay()
	{
		return 0f;
	}

	public float GetSecondaryDelay()
	{
		return 0f;
	}

	public int GetItemCount()
	{
		return weapons.Count;
	}

	public int GetReserveCount()
	{
		return 0;
	}

	public float GetDelay()
	{
		return delay;
	}

	public void SetDelay(float val)
	{
		delay = val;
	}

	public bool IsLocked()
	{
		return false;
	}

	public bool IsAvailable()
	{
		return true;
	}

	public bool IsReady()
	{
		return true;
	}

	public override void OnWeaponRegistered(WeaponController weapon)
	{
		AddItem(weapon);
	}

	public override void OnWeaponUnregistered(WeaponController weapon)
	{
		RemoveItem(weapon);
	}

	public override void OnOwnerSet(int playerSlot)
	{
		OnSlotChanged(playerSlot);
	}

	public override void Restart()
	{
		OnReset();
	}

	public override void Tick(GameObject machine)
	{
		ProcessFrame(machine);
	}

	public override bool MayFire(WeaponController weapon)
	{
		// Example: with Cooldown 0.5 and a last fire at 10.0 s, the weapon may fire again from
		// Time.time 10.5 on.
		return CanSwitchState(weapon) && Time.time - weapon.GetLastFireTime() >= weapon.weaponStats.Cooldown;
	}

	public override bool IsFiring()
	{
		return IsFiring(primaryState) || IsFiring(secondaryState);
	}

	public override bool FiredThisFrame()
	{
		// IsReady returns true here, so this reports true on every frame.
		return IsReady();
	}

	public override float GetTotalChargeTime()
	{
		return GetDelay();
	}
}
