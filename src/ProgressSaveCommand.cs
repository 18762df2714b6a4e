/*
 * Opens the platoon view through the injected presenter when executed; it takes no user data.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class ProgressSaveCommand : ICommand
{
    PlatoonInvitePresenter progressSaver;

    [Inject]
    internal PlatoonInvitePresenter ProgressSaver
    {
        private get
        {
            return progressSaver;
        }
        set
        {
            progressSaver = value;
        }
    }

    public void Execute()
    {
        ProgressSaver.OpenPlatoonView();
    }
}
