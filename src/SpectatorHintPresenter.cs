/*
 * The hint shown while the local player spectates after the machine was destroyed: it shows
 * while the local machine is out of play.
 */
using Simulation;
using Svelto.IoC;

internal sealed class SpectatorHintPresenter
{
    SpectatorHintView _view;

    [Inject]
    internal ITargetRegistry InPlay { private get; set; }

    [Inject]
    internal TargetAssignments Players { private get; set; }

    public void InitMediator(SpectatorHintView view)
    {
        _view = view;
    }

    public void RefreshHint()
    {
        if (_view != null)
        {
            _view.gameObject.SetActive(Players.HasPlayerSlot() && InPlay.lix(TargetType.Player, Players.GetPlayerSlot()));
        }
    }
}
