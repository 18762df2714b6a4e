/*
 * Keeps an agent's movement flags and a destination, and derives two combined checks from them.
 * SetFlags and SetState write the flags in groups, UpdateDestination stores the target, and the
 * overrides expose the results to CubePlacementSource callers.
 */
using UnityEngine;


/// <summary>
/// Holds the movement state flags of an agent.
/// </summary>
internal sealed class AgentMovementState : CubePlacementSource
{
    private bool isStopped;
    public float Speed;
    /// <summary>
    /// Starts true, so IsStationary and IsIdleUnlocked both return false until SetState is called
    /// with aDisabled false.
    /// </summary>
    private bool isDisabled = true;
    private bool isLocked;
    private bool isBlocked;
    private bool isGrounded;
    private Int3 destination;
    private bool isPaused;

    public AgentMovementState()
    {
    }

    public bool IsStationary()
    {
        // True only when the last SetFlags passed aStopped true, Speed is exactly 0 and the agent
        // is not disabled; e.g. SetFlags(true, x, y) plus SetState(false, false, false) gives
        // true.
        return(this.isStopped && this.Speed == 0f && !this.isDisabled);
    }

    public override bool IsIdleUnlocked()
    {
        // Unlike IsStationary, this ignores the stopped flag and requires the lock to be off
        // instead.
        return(!this.IsLocked() && this.Speed == 0f && !this.isDisabled);
    }

    public bool IsLocked()
    {
        return(this.isLocked);
    }

    public void SetLocked(bool aValue)
    {
        this.isLocked = aValue;
    }

    public bool IsBlocked()
    {
        return(this.isBlocked);
    }

    private void SetBlocked(bool aValue)
    {
        this.isBlocked = aValue;
    }

    public override bool IsGrounded()
    {
        return(this.isGrounded);
    }

    private void SetGrounded(bool aValue)
    {
        this.isGrounded = aValue;
    }

    public override Int3 GetDestination()
    {
        return(this.destination);
    }

    private void SetDestination(Int3 aValue)
    {
        this.destination = aValue;
    }

    public override bool IsPaused()
    {
        return(this.isPaused);
    }

    public void SetPaused(bool aValue)
    {
        this.isPaused = aValue;
    }

    public void SetFlags(bool aStopped, bool aGrounded, bool aBlocked)
    {
        this.isStopped = aStopped;
        this.SetGrounded(aGrounded);
        this.SetBlocked(aBlocked);
    }

    public void SetState(bool aMoving, bool aLocked, bool aDisabled)
    {
        // Speed becomes exactly 1 or 0, so the zero checks above come down to whether aMoving was
        // false, unless Speed is assigned directly.
        this.Speed = ((aMoving) ? 1f : 0f);
        this.SetLocked(aLocked);
        this.isDisabled = aDisabled;
    }

    public void UpdateDestination(Int3 aMove)
    {
        this.SetDestination(aMove);
    }
}
