/*
 * Holds interaction state for a cube face: public position and flag fields, the current face with
 * a cached front-or-back flag, and a hold timer measured in Time.time seconds.
 */
using UnityEngine;

internal sealed class CubeFaceTracker
{
    public bool IsTouching;

    public float Speed;

    public Vector3 Origin = Vector3.zero;

    public float Scale = 1f;

    public Vector3 Offset = Vector3.zero;

    public float Distance;

    public Vector3 Start = Vector3.zero;

    public bool IsFlagged;

    public bool IsSelected;

    public Vector3 Target = Vector3.zero;

    public bool IsEnabled = false;

    private CubeFace face;

    private bool held;

    private float heldSince;

    private float holdDuration;

    private bool onFrontOrBack = false;

    public CubeFaceTracker(Transform a, float b)
    {
        Start = a.position;
        holdDuration = b;
    }

    public bool IsOnFrontOrBack()
    {
        return onFrontOrBack;
    }

    private void SetOnFrontOrBack(bool a)
    {
        onFrontOrBack = a;
    }

    public CubeFace GetFace()
    {
        return face;
    }

    public void SetFace(CubeFace a)
    {
        face = a;
        // The cached flag is recomputed on every face change, so IsOnFrontOrBack stays in step
        // with the face.
        SetOnFrontOrBack(face == CubeFace.Front || face == CubeFace.Back);
    }

    public bool IsHeld()
    {
        return held;
    }

    public void SetHeld(bool a)
    {
        // The time is stamped only on a false-to-true change, so repeated SetHeld(true) calls do
        // not restart the timer.
        if (a && !held)
        {
            heldSince = Time.time;
        }
        held = a;
    }

    public bool HeldLongEnough()
    {
        // The comparison is strict: with holdDuration 0.5 and heldSince 10.0, this turns true only
        // after 10.5.
        return held && Time.time - heldSince > holdDuration;
    }
}
