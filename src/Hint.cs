using System;

[Serializable]
public sealed class Hint
{
	public HintType DisplayAfterEvent;
	
	public HintType DisplayUntilEvent;
	
	public HintType PauseAfterEvent;

	public int Priority;

	public bool NeverDisable;

	public float InitialWaitAfterBecomingAvailable = -1f;

	public string DisplayText = string.Empty;

	public bool ShowInDropship = true;
	public bool ShowInMultiplayer = true;
	public bool ShowInSingleplayer = true;

	public string SoundEvent = string.Empty;

	public bool HideImmediatleyAfterCompleted = true;

	public float IndividualReshowTime = -1f;

	[NonSerialized]
	public bool IsActive;

	[NonSerialized]
	public float TimeLastDisplayed = float.MinValue;

	[NonSerialized]
	public float TimeMadeAvailable;

	public bool IsOfType(HintType type)
	{
		bool any = type == DisplayAfterEvent || type == DisplayUntilEvent || type == PauseAfterEvent;
		return any;
	}
}
