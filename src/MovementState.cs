/*
 * Plain state for one moving object, with a timer normalised against Duration.
 */
using UnityEngine;

internal sealed class MovementState
{
    public bool IsVisible;

    public bool IsLocked;

    public bool IsHit;

    public bool IsMoving;

    public int Count;

    public UnityEngine.Vector3 Position;

    public UnityEngine.Vector3 Velocity;

    public float Elapsed;

    public float Duration = 1f;

    /// <summary>
    /// Returns Elapsed over Duration, e.g. 0.5 / 2 = 0.25; a zero Duration gives infinity or NaN.
    /// </summary>
    public float GetNormalizedTime()
    {
        return this.Elapsed / this.Duration;
    }
}
