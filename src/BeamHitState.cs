/*
 * What a nano beam's ray met in one update, as the beam, its effects and its network messages
 * read it: whether it hit anything (abqs), hit the shooter's own machine (abqt), hit a team mate
 * it heals (abqu), hit a target it can damage or heal (abqv), whether the beam started (abqw) or
 * stopped (abqx) this update, and the kind of target hit (abqy). The beam's effects read the same
 * values under their own names.
 */
internal sealed class BeamHitState
{
    public bool abqs;
    public bool abqt;
    public bool abqu;
    public bool abqv;
    public bool abqw;
    public bool abqx;
    public TargetType abqy;

    public bool IsHitHappening
    {
        get { return abqv; }
    }

    public bool IsHittingGround
    {
        get { return abqt; }
    }

    public bool IsHitToHeal
    {
        get { return abqu; }
    }

    public bool IsHittingSelf
    {
        get { return abqs; }
    }

    public TargetType hitType
    {
        get { return abqy; }
    }
}
