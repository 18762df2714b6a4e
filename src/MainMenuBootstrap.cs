/// <summary>
/// Overrides BuildView to build one GameObject from a resolved string.
/// </summary>
internal sealed class MainMenuBootstrap : BattleStatsPresenter
{
    protected override void BuildView()
    {
        GameObjectFactory.Build(StringResolver.ResolveString(85244245));
    }

}
