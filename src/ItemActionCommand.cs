/// <summary>
/// Takes a MachineRotationMessage through Inject, then on Execute raises a resume on the injected
/// TeamBaseEvents for that message's machine id.
/// </summary>
internal sealed class ItemActionCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand {
	private MachineRotationMessage _message;
	private TeamBaseEvents _itemSpawner;
    public ItemActionCommand() {
    }
    [Svelto.IoC.Inject]
    public TeamBaseEvents ItemSpawner {
		private get { return _itemSpawner; }
		set { _itemSpawner = value; }
    }
    public Svelto.Command.ICommand Inject(object parameter) {
        // The as-cast leaves _message null for any other parameter type, and Execute then throws
        // when it reads machineId.
        _message = parameter as MachineRotationMessage;
        return this;
    }
    public void Execute() {
        ItemSpawner.RaiseResume(_message.machineId);
    }
}
