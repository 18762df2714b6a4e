/// <summary>
/// Command that takes a MachineLayoutMessage through Inject. On Execute it walks every layout group
/// and item and writes each amount as the stat value for that group index and stat id.
/// </summary>
internal sealed class RegisterEntitiesCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
    [Svelto.IoC.Inject]
    public BattleStatsPresenter EntityRegistry { get; set; }

    private MachineLayoutMessage message;

    public Svelto.Command.ICommand Inject(object param)
    {
        message = param as MachineLayoutMessage;
        return this;
    }

    public void Execute()
    {
        for (int i = 0; i < message.GetLayouts().Count; i++)
        {
            var group = message.GetLayouts()[i];
            for (int j = 0; j < group.GetItems().Count; j++)
            {
                var entry = group.GetItems()[j];
                EntityRegistry.SetStatValue(group.GetGroupIndex(), entry.GetStatId(), entry.GetAmount());
            }
        }
    }
}
