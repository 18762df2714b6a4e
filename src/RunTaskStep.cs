/// <summary>
/// Once the base RobotSaveCommand reports the robot saved, switches the session to the stored match
/// and runs that task on the shared TaskRunner.
/// </summary>
internal sealed class RunTaskStep : RobotSaveCommand
{
    private MatchInfo matchInfo;

    public RunTaskStep(MatchInfo  matchInfo, AppFlags flags) : base(flags)
    {
        this.matchInfo = matchInfo;
    }

    protected override void OnRobotSaved()
    {
        var task = Session.SwitchToMatch(matchInfo);

        TaskRunner.Instance.Run(task, false);
    }
}
