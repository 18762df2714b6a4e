/*
 * Command that takes a flag from the message given to Inject and, when Execute runs, enables the
 * injected ticker's collection if the flag is set and disables it otherwise; Inject has to run
 * before Execute.
 */
using Svelto;
using Svelto.Command;
using Svelto.IoC;
using UnityEngine;

internal sealed class ViewToggleCommand : ICommand, IInjectableCommand
{
	[Inject]
	internal BaseBonusTicker View
	{
		get
		{
			return this.view;
		}
		private set
		{
			this.view = value;
		}
	}

	public ICommand Inject(object message)
	{
		this.flagMessage = (message as FlagMessage);
		return this;
	}

	public void Execute()
	{
		if (this.flagMessage.GetFlag())
		{
			this.View.EnableCollection();
		}
		else
		{
			this.View.DisableCollection();
		}
	}

	private FlagMessage flagMessage;
	private BaseBonusTicker view;
}
