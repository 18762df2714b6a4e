/// <summary>
/// Resets the player's cooldown views, then builds and runs two commands in order: a RecycleCommand
/// built with the local player's slot, then a BonusFlushCommand.
/// </summary>
internal sealed class InitializeSessionCommand : Svelto.Command.ICommand
{
    public void Execute()
    {
        playerEngine.ResetCooldownViews();

        RecycleCommand recycleCommand = commandFactory.Build<RecycleCommand>(targetAssignments.GetPlayerSlot());
        recycleCommand.Execute();
        BonusFlushCommand bonusFlushCommand = commandFactory.Build<BonusFlushCommand>();
        bonusFlushCommand.Execute();
    }

    private ICommandFactory commandFactory;
    private TargetAssignments targetAssignments;
    private PlayerEngine playerEngine;

    /// <summary>
    /// All three dependencies are injected through setters with private getters, and Execute uses
    /// every one of them.
    /// </summary>
    [Svelto.IoC.Inject]
    public ICommandFactory ObjectBuilderProperty { private get { return commandFactory; } set { commandFactory = value; } }
    [Svelto.IoC.Inject]
    public TargetAssignments SessionInfoProperty { private get { return targetAssignments; } set { targetAssignments = value; } }
    [Svelto.IoC.Inject]
    public PlayerEngine StateResetterProperty { private get { return playerEngine; } set { playerEngine = value; } }
}
