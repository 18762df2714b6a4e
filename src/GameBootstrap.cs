/// <summary>
/// TooltipPresenter2 subclass whose framework-initialized hook does nothing.
/// </summary>
sealed class GameBootstrap : TooltipPresenter2
{
    public override void OnFrameworkInitialized()
    {
    }
}
