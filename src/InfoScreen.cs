/*
 * Modal, off-screen-top-bar GUI screen that shows stored error data in a generic info dialogue.
 * ShowError stores the data and then asks the injected screen controller to show the Info screen.
 * Open returns Failure until some error data has been stored. SetDialogue must run before Open or
 * Close, since both use the dialogue directly.
 */
using Svelto.ES.Legacy;
using Svelto.IoC;

internal sealed class InfoScreen : IGuiScreen, IComponent
{
	private GenericInfoDialogue dialogue;

	private GenericErrorData errorData;

	[Inject]
	internal GuiScreenController ScreenManager { private get; set; }

	public ScreenResult Open()
	{
		if (errorData != null)
		{
			dialogue.Open(errorData);
			return ScreenResult.Success;
		}
		return ScreenResult.Failure;
	}

	public bool Close()
	{
		dialogue.Close();
		return true;
	}

	public bool IsOpen()
	{
		// With no dialogue assigned, the screen reports closed instead of throwing.
		if (dialogue == null)
		{
			return false;
		}
		return dialogue.isOpen;
	}

	public GuiScreens ScreenType()
	{
		return GuiScreens.Info;
	}

	public TopBarStyle TopBarLayout()
	{
		return TopBarStyle.OffScreen;
	}

	public ShortCutMode ShortCutPolicy()
	{
		return ShortCutMode.NoKeyboardInputAllowed;
	}

	public bool IsModal()
	{
		return true;
	}

	internal void SetDialogue(GenericInfoDialogue infoDialogue)
	{
		dialogue = infoDialogue;
	}

	public void ShowError(GenericErrorData data)
	{
		errorData = data;
		ScreenManager.HandleGuiInput(GuiScreens.Info, GuiInputType.Show);
	}

	GuiScreens IGuiScreen.GetScreen() { return ScreenType(); }
	TopBarStyle IGuiScreen.GetTopBarStyle() { return TopBarLayout(); }
	ShortCutMode IGuiScreen.GetShortCutMode() { return ShortCutPolicy(); }
}
