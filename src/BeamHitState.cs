/*
 * What a nano beam's ray met in one update, as the beam, its effects and its network messages
 * read it: whether it hit anything (hitSomething), hit the shooter's own machine (hitSelf), hit a team mate
 * it heals (hitTeamMate), hit a target it can damage or heal (hitTarget), whether the beam started (started) or
 * stopped (stopped) this update, and the kind of target hit (targetType). The beam's effects read the same
 * values under their own names.
 */
internal sealed class BeamHitState
{
    public bool hitSomething;
    public bool hitSelf;
    public bool hitTeamMate;
    public bool hitTarget;
    public bool started;
    public bool stopped;
    public TargetType targetType;

    public bool IsHitHappening
    {
        get { return hitTarget; }
    }

    public bool IsHittingGround
    {
        get { return hitSelf; }
    }

    public bool IsHitToHeal
    {
        get { return hitTeamMate; }
    }

    public bool IsHittingSelf
    {
        get { return hitSomething; }
    }

    public TargetType hitType
    {
        get { return targetType; }
    }
}
