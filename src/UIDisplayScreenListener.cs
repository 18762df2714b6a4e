/*
 * Chain listener that asks the injected GuiScreenController to display screenToDisplay with
 * inputType when it receives ButtonType.Confirm.
 */
using UnityEngine;
using Svelto.IoC;
using Svelto.ObserverPattern;
using Svelto.SignalChain;

public sealed class UIDisplayScreenListener : MonoBehaviour, IChainListener
{
	[Inject]
	internal GuiScreenController ScreenService
	{
		private get
		{
			return this._guiScreenController;
		}
		set
		{
			this._guiScreenController = value;
		}
	}

	private void Start()
	{
	}

	public void Listen(object value)
	{
		// Values of other types and other button types are ignored; the type check runs before the
		// unboxing cast.
		if (value is ButtonType && (ButtonType)value == ButtonType.Confirm)
		{
			this.ScreenService.TryToDisplayScreen(this.screenToDisplay, this.inputType);
		}
	}

	public GuiInputType inputType = GuiInputType.Toggle;

	public GuiScreens screenToDisplay = GuiScreens.PauseMenu;

	private GuiScreenController _guiScreenController;
}
