/*
 * The HUD of a Normal or Ranked battle: each bonus the local player earns (as the bonus ticker
 * hands them on, one a frame) shows on the HUD's bonus line with how many of its kind so far.
 */
using Svelto.IoC;

internal sealed class BattleHudPresenter
{
    [Inject]
    internal BonusTicker Bonuses { private get; set; }

    public void SetBonusView(Simulation.BonusHudView view)
    {
        Bonuses.AddBonusListener(bonus => view.ShowBonus(bonus.target, Bonuses.GetCount(bonus.target)));
    }
}
