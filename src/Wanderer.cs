/*
 * Chooses random wander targets around a machine's transform. A target is a random point within
 * _maxDistWhatToCatch of the machine, in a random direction. UpdateWander picks a new one when the
 * countdown runs out or when the machine comes horizontally within _newDestinationDecisionDist of
 * it. Reflect mirrors the target across the plane facing the machine's forward, so a target ahead
 * ends up behind.
 */
using UnityEngine;

internal sealed class Wanderer
{
    float timeZero;

    Transform _machineBaseT;
    Vector3 target;

    float _maxDegreeRotation = 10.0f;
    float _maxDistWhatToCatch = 50.0f;
    float _newDestinationDecisionDist = 4.0f;

    public Wanderer(UnityEngine.Transform tranfrom, float _maxTimeToRetake, float _maxDegree, float newDestinationDecisionDist)
    {
        _machineBaseT = tranfrom;
        // The second argument becomes the countdown length, and the third becomes the radius of
        // the random target sphere.
        _maxDegreeRotation = _maxTimeToRetake;
        _maxDistWhatToCatch = _maxDegree;
        _newDestinationDecisionDist = newDestinationDecisionDist;
        pickRandomPositionInSphere();
    }

    public Vector3 GetTarget()
    {
        return target;
    }

    void SetTargetPosition(Vector3 pos)
    {
        target = pos;
    }

    public Vector3 GetDirection()
    {
        return (GetTarget() - _machineBaseT.position).normalized;
    }


    public void Reflect()
    {
        Vector3 targetPositionReflectedOnTheForward = GetTarget() - _machineBaseT.position;
        // Only the offset's part along forward flips, so with forward (0,0,1) an offset of
        // (0,0,10) becomes (0,0,-10).
        Vector3 ReflectingOnTheForwardTangentPlaneOfTheMachine = Vector3.Reflect(targetPositionReflectedOnTheForward, _machineBaseT.forward);
        SetTargetPosition(_machineBaseT.position + ReflectingOnTheForwardTangentPlaneOfTheMachine);
    }
    public void DrawGizmo()
    {
        Gizmos.DrawSphere(GetTarget(), _newDestinationDecisionDist);
    }

    public void UpdateWander(float i)
    {
        Vector3 differenceVectors = GetTarget() - _machineBaseT.position;
        // Height is ignored when checking arrival, so a target right above or below counts as
        // reached.
        differenceVectors.y = 0f;

        timeZero -= i;
        // With a decision distance of 4 the limit is 16, so a flat offset of (3,2) gives 9 + 4 =
        // 13 and triggers a new target.
        if (timeZero <= 0 || differenceVectors.sqrMagnitude <= (_newDestinationDecisionDist * _newDestinationDecisionDist))
        {
            pickRandomPositionInSphere();
        }
    }

    void pickRandomPositionInSphere()
    {
        // The distance is drawn between 0 and the radius, then a random rotation points it in a
        // random direction.
        Vector3 pos = new Vector3(0, 0, UnityEngine.Random.Range(0, _maxDistWhatToCatch));
        Quaternion pitchYawRoll = UnityEngine.Random.rotation;
        pos = _machineBaseT.position + pitchYawRoll * pos;
        SetTargetPosition(pos);
        timeZero = _maxDegreeRotation;
    }
}
