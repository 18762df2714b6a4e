/*
 * Turns per-pass axis readings into one InputCharacterData and hands it to registered listeners.
 * The constructor builds four key-to-axis tables once, and from then on inputMap points at
 * whichever table fits the current cursor mode, map panel and battle-stats panel. The cursor-mode
 * event, SetMode and the two panel-switch handlers are what repoint it. Execute walks the current
 * table, asks InputService for each key's axis value, stores the nonzero ones under the mapped
 * axis index and then raises onInputCompleted. RegisterComponent wires authority components to
 * that event and wires map and stats panels to the switch handlers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Svelto.ES.Legacy;

internal sealed class CharacterInputMapper : IInputPlugin, IComponent
{
	private int cachedHorizontalInputValue;

	private int cachedVerticalInputValue;

	/// <summary>
	/// Reused for every Execute call: it is reset rather than replaced, so listeners receive the
	/// same instance each time.
	/// </summary>
	private InputCharacterData characterData;

	/// <summary>
	/// The table Execute reads; it is one of the four prebuilt tables or, after some mode switches,
	/// a freshly created empty one.
	/// </summary>
	private Dictionary<string, int> inputMap;

	private Dictionary<string, int> _inputMapNormal;

	private Dictionary<string, int> _inputMapLockNoKeyInput;

	private Dictionary<string, int> _inputMapMapHidden;

	private Dictionary<string, int> _inputMapBSHidden;

	/// <summary>
	/// Last cursor mode seen; the panel handlers check it to decide whether hiding a panel restores
	/// the full table.
	/// </summary>
	private Mode mode;

	/// <summary>
	/// Both panels start hidden, so the first switch to a mode other than Free or LockNoKeyInput
	/// picks an empty table.
	/// </summary>
	private MMode mmode = MMode.HideMap;

	private BSMode bsMode = BSMode.HideBattleStats;

	/// <summary>
	/// Starts as an empty delegate so Execute can invoke it without a null check, even before any
	/// component registers.
	/// </summary>
	private Action<InputCharacterData> onInputCompleted;

	public CharacterInputMapper(ICursorMode cursorMode)
	{
		characterData = new InputCharacterData();
		onInputCompleted = delegate
		{
		};
		// Same selection rules as SetMode: Free gives the full table and LockNoKeyInput keeps only
		// axes 4 and 5. Any other mode clears input unless the map or battle-stats panel is
		// showing, in which case the panel's table stays.
		cursorMode.OnSwitch += delegate(Mode m)
		{
			mode = m;
			if (m == Mode.Free)
			{
				inputMap = _inputMapNormal;
			}
			else if (m == Mode.LockNoKeyInput)
			{
				inputMap = _inputMapLockNoKeyInput;
			}
			else if (mmode != MMode.ShowMap && bsMode != BSMode.ShowBattleStats)
			{
				// A new empty table, so Execute reads no keys and listeners get a data object that
				// was only reset.
				inputMap = new Dictionary<string, int>();
			}
		};
		// The tables must exist before inputMap is pointed at one; Add throws if a resolved key
		// repeats within a table.
		_initializeNormalInputMapping();
		_initializeLockNoKeyInputMapping();
		_initializeMapHiddenInputMapping();
		_initializeBSHiddenInputMapping();
		inputMap = _inputMapNormal;
	}

	/// <summary>
	/// Synchronized locks on this instance, so concurrent add and remove calls do not lose each
	/// other's combined delegate.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	private void _registerInputCallback(Action<InputCharacterData> action)
	{
		onInputCompleted = (Action<InputCharacterData>)Delegate.Combine(onInputCompleted, action);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	private void _unregisterInputCallback(Action<InputCharacterData> action)
	{
		onInputCompleted = (Action<InputCharacterData>)Delegate.Remove(onInputCompleted, action);
	}

	/// <summary>
	/// Full table: axes 0 to 15 and 19 to 22, with no 16 to 18; three different keys feed axis 8.
	/// </summary>
	private void _initializeNormalInputMapping()
	{
		_inputMapNormal = new Dictionary<string, int>();
		_inputMapNormal.Add(StringResolver.ResolveString(85318712), 4);
		_inputMapNormal.Add(StringResolver.ResolveString(85318709), 5);
		_inputMapNormal.Add(StringResolver.ResolveString(85318694), 0);
		_inputMapNormal.Add(StringResolver.ResolveString(85318871), 1);
		_inputMapNormal.Add(StringResolver.ResolveString(85318854), 2);
		_inputMapNormal.Add(StringResolver.ResolveString(85318909), 3);
		_inputMapNormal.Add(StringResolver.ResolveString(85318894), 9);
		_inputMapNormal.Add(StringResolver.ResolveString(85318808), 10);
		_inputMapNormal.Add(StringResolver.ResolveString(85318799), 6);
		_inputMapNormal.Add(StringResolver.ResolveString(85318840), 7);
		_inputMapNormal.Add(StringResolver.ResolveString(85318837), 8);
		_inputMapNormal.Add(StringResolver.ResolveString(85319514), 8);
		_inputMapNormal.Add(StringResolver.ResolveString(85319508), 8);
		_inputMapNormal.Add(StringResolver.ResolveString(85319495), 11);
		_inputMapNormal.Add(StringResolver.ResolveString(85319538), 12);
		_inputMapNormal.Add(StringResolver.ResolveString(85319535), 13);
		_inputMapNormal.Add(StringResolver.ResolveString(85319455), 15);
		_inputMapNormal.Add(StringResolver.ResolveString(85319433), 14);
		_inputMapNormal.Add(StringResolver.ResolveString(85319481), 19);
		_inputMapNormal.Add(StringResolver.ResolveString(85319459), 20);
		_inputMapNormal.Add(StringResolver.ResolveString(85319626), 21);
		_inputMapNormal.Add(StringResolver.ResolveString(85319677), 22);
	}

	/// <summary>
	/// Only axes 4 and 5, read through the same keys as in the full table.
	/// </summary>
	private void _initializeLockNoKeyInputMapping()
	{
		_inputMapLockNoKeyInput = new Dictionary<string, int>();
		_inputMapLockNoKeyInput.Add(StringResolver.ResolveString(85318712), 4);
		_inputMapLockNoKeyInput.Add(StringResolver.ResolveString(85318709), 5);
	}

	/// <summary>
	/// Used while the map panel is shown: axes 0 to 3 and 15 use the same keys as the full table,
	/// and axes 16 to 18 appear only here.
	/// </summary>
	private void _initializeMapHiddenInputMapping()
	{
		_inputMapMapHidden = new Dictionary<string, int>();
		_inputMapMapHidden.Add(StringResolver.ResolveString(85318694), 0);
		_inputMapMapHidden.Add(StringResolver.ResolveString(85318871), 1);
		_inputMapMapHidden.Add(StringResolver.ResolveString(85318854), 2);
		_inputMapMapHidden.Add(StringResolver.ResolveString(85318909), 3);
		_inputMapMapHidden.Add(StringResolver.ResolveString(85319455), 15);
		_inputMapMapHidden.Add(StringResolver.ResolveString(85319578), 16);
		_inputMapMapHidden.Add(StringResolver.ResolveString(85319566), 18);
		_inputMapMapHidden.Add(StringResolver.ResolveString(85319601), 17);
	}

	/// <summary>
	/// Used while the battle-stats panel is shown: the full table without axes 6, 7, 15, 21 and 22.
	/// </summary>
	private void _initializeBSHiddenInputMapping()
	{
		_inputMapBSHidden = new Dictionary<string, int>();
		_inputMapBSHidden.Add(StringResolver.ResolveString(85318712), 4);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85318709), 5);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85318694), 0);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85318871), 1);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85318854), 2);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85318909), 3);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85318894), 9);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85318808), 10);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85318837), 8);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85319514), 8);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85319508), 8);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85319495), 11);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85319538), 12);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85319535), 13);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85319433), 14);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85319481), 19);
		_inputMapBSHidden.Add(StringResolver.ResolveString(85319459), 20);
	}

	/// <summary>
	/// Showing the map always switches to the map table. Hiding it returns to the full table only
	/// when the cursor mode is not Free; otherwise inputMap is left as it was.
	/// </summary>
	private void _onUiMapPanelSwitch(MMode switchTo)
	{
		mmode = switchTo;
		if (switchTo == MMode.ShowMap)
		{
			inputMap = _inputMapMapHidden;
		}
		else if (switchTo == MMode.HideMap && mode != Mode.Free)
		{
			inputMap = _inputMapNormal;
		}
	}

	/// <summary>
	/// Mirrors the map handler for the battle-stats panel; when both panels change, whichever event
	/// arrives last decides the table.
	/// </summary>
	private void _onBSPanelSwitch(BSMode bsSwitchTo)
	{
		bsMode = bsSwitchTo;
		if (bsSwitchTo == BSMode.ShowBattleStats)
		{
			inputMap = _inputMapBSHidden;
		}
		else if (bsSwitchTo == BSMode.HideBattleStats && mode != Mode.Free)
		{
			inputMap = _inputMapNormal;
		}
	}

	/// <summary>
	/// Example: in a mode other than Free or LockNoKeyInput, a shown map leaves inputMap on the map
	/// table, while with both panels hidden it becomes empty.
	/// </summary>
	public void SetMode(Mode newMode)
	{
		mode = newMode;
		if (newMode == Mode.Free)
		{
			inputMap = _inputMapNormal;
		}
		else if (newMode == Mode.LockNoKeyInput)
		{
			inputMap = _inputMapLockNoKeyInput;
		}
		else if (mmode != MMode.ShowMap && bsMode != BSMode.ShowBattleStats)
		{
			inputMap = new Dictionary<string, int>();
		}
	}

	/// <summary>
	/// Only the first matching type is used, so a component that is both an authority component and
	/// a panel is hooked up only as an authority component.
	/// </summary>
	public void RegisterComponent(IInputComponent inputComponent)
	{
		if (inputComponent is IAuthorityComponent)
		{
			onInputCompleted = (Action<InputCharacterData>)Delegate.Combine(onInputCompleted, new Action<InputCharacterData>((inputComponent as IAuthorityComponent).HandleCharacterInput));
		}
		else if (inputComponent is MapModeController)
		{
			(inputComponent as MapModeController).OnSwitch += _onUiMapPanelSwitch;
		}
		else if (inputComponent is IStatsModeComponent)
		{
			(inputComponent as IStatsModeComponent).OnSwitch += _onBSPanelSwitch;
		}
	}

	public void UnregisterComponent(IInputComponent inputComponent)
	{
		if (inputComponent is IAuthorityComponent)
		{
			// Removing a newly built delegate works because delegates compare equal by target and
			// method, so it matches the one added in RegisterComponent.
			onInputCompleted = (Action<InputCharacterData>)Delegate.Remove(onInputCompleted, new Action<InputCharacterData>((inputComponent as IAuthorityComponent).HandleCharacterInput));
		}
		else if (inputComponent is MapModeController)
		{
			(inputComponent as MapModeController).OnSwitch -= _onUiMapPanelSwitch;
		}
		else if (inputComponent is IStatsModeComponent)
		{
			(inputComponent as IStatsModeComponent).OnSwitch -= _onBSPanelSwitch;
		}
	}

	/// <summary>
	/// Listeners are invoked on every call, even when every axis read zero.
	/// </summary>
	public void Execute()
	{
		characterData.Reset();
		// Dictionary does not fix the iteration order; for axis 8, fed by three keys, Set can be
		// called up to three times in one pass.
		foreach (KeyValuePair<string, int> item in inputMap)
		{
			float num = InputService.GetInstance().GetAxis(item.Key);
			// Zero readings are skipped, so an axis keeps its reset value unless some key mapped
			// to it reports nonzero.
			if (num != 0f)
			{
				characterData.Set((CharacterInputAxis)item.Value, num);
			}
		}
		onInputCompleted(characterData);
	}
}
