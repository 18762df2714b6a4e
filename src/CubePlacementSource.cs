/*
 * The state of the build-mode editor that every cube placement is checked against
 * (AgentMovementState is the one the garage keeps): whether the editor is completely loaded (idle
 * and unlocked), whether it is paused (dirty), whether the target cell lies within the grid (no
 * bump needed) and the target cell itself, where the robot is bumped to when the cell lies outside.
 */
internal abstract class CubePlacementSource
{
    public abstract bool IsIdleUnlocked();

    public abstract bool IsPaused();

    public abstract bool IsGrounded();

    public abstract Int3 GetDestination();

    public bool IsCompletelyLoaded()
    {
        return IsIdleUnlocked();
    }

    public bool IsDirty()
    {
        return IsPaused();
    }

    public bool IsBumpTargetRange()
    {
        return IsGrounded();
    }

    public Int3 BumpPosition()
    {
        return GetDestination();
    }
}
