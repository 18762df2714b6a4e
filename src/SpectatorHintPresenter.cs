/*
 * The hint shown while the local player spectates after the machine was destroyed: it shows
 * while the local machine is out of play, looked at again whenever a machine is destroyed or placed.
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

    [Inject]
    internal ButtonService Destructions { private get; set; }

    [Inject]
    internal EventBus Placements { private get; set; }

    public void InitMediator(SpectatorHintView view)
    {
        _view = view;
        Destructions.AddPlayerDestroyedListener(playerId => RefreshHint());
        Placements.AddItemListener(info => RefreshHint());
    }

    public void RefreshHint()
    {
        if (_view != null)
        {
            _view.gameObject.SetActive(Players.HasPlayerSlot() && InPlay.IsTargetDead(TargetType.Player, Players.GetPlayerSlot()));
        }
    }
}
