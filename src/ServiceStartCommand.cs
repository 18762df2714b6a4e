/*
 * Asks the injected PlatoonInvitePresenter to refresh the platoon when executed.
 */
using Svelto.Command;

class ServiceStartCommand : ICommand
{
    PlatoonInvitePresenter gameService;
    /// <summary>
    /// Set by the IoC container through the Inject attribute; the getter is private.
    /// </summary>
    [Svelto.IoC.Inject]
    internal PlatoonInvitePresenter GameService
    {
        private get
        {
            return gameService;
        }
        set
        {
            gameService = value;
        }
    }

    public void Execute()
    {
        GameService.RefreshPlatoon();
    }
}
