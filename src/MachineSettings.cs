/*
 * The settings of a computer-controlled machine: how far off its shots may go (aimInaccuracy, in
 * degrees), how close it closes in on a target it chases (aiChaseSpeed, the arrival radius), the
 * half angle of its sight cone in degrees (sightHalfAngle), how far it sees and shoots (sightRange)
 * and whether it needs a clear line of sight to shoot (needsLineOfSight).
 */
using System;

[Serializable]
internal sealed class MachineSettings
{
    public float aimInaccuracy = 5f;
    public float aiChaseSpeed = 20f;
    public float sightHalfAngle = 45f;
    public float sightRange = 150f;
    public bool needsLineOfSight = true;
}
