/// <summary>
/// Execute does nothing, and Inject ignores its argument and returns the same command, so the
/// command can take part in injection and execution without effect. The three injected properties
/// only store what the container sets.
/// </summary>
internal sealed class NoOpCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand {
    private MachineDestructionEffects profileService;
    private CameraProbe sessionService;
    private ICommandFactory configService;

    public NoOpCommand() {
    }

    [Svelto.IoC.Inject]
    public MachineDestructionEffects ProfileService {
        private get { return this.profileService; }
        set { this.profileService = value; }
    }

    [Svelto.IoC.Inject]
    public CameraProbe SessionService {
        private get { return this.sessionService; }
        set { this.sessionService = value; }
    }

    [Svelto.IoC.Inject]
    public ICommandFactory ConfigService {
        private get { return this.configService; }
        set { this.configService = value; }
    }

    public Svelto.Command.ICommand Inject(object dependency) {
        return this;
    }

    public void Execute() {
    }
}
