/*
 * Practice-mode GUI screen. Opening it asks BuildModeGuard to activate and, on success, saves the
 * robot. The explicit IGuiScreen members forward to the public ones. They report the PracticeMode
 * screen type, an off-screen top bar, Esc as the only shortcut and no full screen. Close always
 * returns false and IsOpen always returns true.
 */
using Svelto.ES.Legacy;

internal sealed class PracticeModeScreenComponent : IGuiScreen, IComponent
{
	private AppFlags guiState;

	private ICommandFactory factory;

	private GuiScreenController guiInput;

	private BuildModeGuard practice;

	public PracticeModeScreenComponent()
	{
	}

	[Svelto.IoC.Inject]
	public AppFlags GuiState
	{
		private get
		{
			return guiState;
		}
		set
		{
			guiState = value;
		}
	}

	[Svelto.IoC.Inject]
	public ICommandFactory Factory
	{
		private get
		{
			return factory;
		}
		set
		{
			factory = value;
		}
	}

	[Svelto.IoC.Inject]
	public GuiScreenController GuiInput
	{
		private get
		{
			return guiInput;
		}
		set
		{
			guiInput = value;
		}
	}

	[Svelto.IoC.Inject]
	public BuildModeGuard Practice
	{
		private get
		{
			return practice;
		}
		set
		{
			practice = value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GuiScreens ScreenType()
	{
		return GuiScreens.PracticeMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TopBarStyle TopBarMode()
	{
		return TopBarStyle.OffScreen;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ShortCutMode ShortCut()
	{
		return ShortCutMode.OnlyEsc;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsFullScreen()
	{
		return false;
	}

	public bool CanClose()
	{
		return false;
	}

	public ScreenResult HandleInput()
	{
		// The save happens only after TryActivate returns true, and it runs before Shown is
		// returned. A failed activation returns NotShown and saves nothing.
		if (Practice.TryActivate())
		{
			SaveRobot();
			return ScreenResult.Shown;
		}
		return ScreenResult.NotShown;
	}

	public bool IsVisible()
	{
		return true;
	}

	private void SaveRobot()
	{
		RobotSaveCommand command = Factory.Build<RobotSaveCommand>(GuiState);
		command.Execute();
	}

	/// <summary>
	/// Hides this screen through the controller, using its own screen type.
	/// </summary>
	private void Hide()
	{
		GuiInput.HandleGuiInput(ScreenType(), GuiInputType.Hide);
	}

	GuiScreens IGuiScreen.GetScreen() { return ScreenType(); }
	TopBarStyle IGuiScreen.GetTopBarStyle() { return TopBarMode(); }
	ShortCutMode IGuiScreen.GetShortCutMode() { return ShortCut(); }
	ScreenResult IGuiScreen.Open() { return HandleInput(); }
	bool IGuiScreen.Close() { return CanClose(); }
	bool IGuiScreen.IsOpen() { return IsVisible(); }
}
