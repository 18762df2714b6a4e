/*
 * The settings of a computer-controlled machine: how far off its shots may go (aimInaccuracy, in
 * degrees), how close it closes in on a target it chases (aiChaseSpeed, the arrival radius), the
 * half angle of its sight cone in degrees (mdu), how far it sees and shoots (mdv) and whether it
 * needs a clear line of sight to shoot (mdy).
 */
using System;

[Serializable]
internal sealed class MachineSettings
{
    public float aimInaccuracy = 5f;
    public float aiChaseSpeed = 20f;
    public float mdu = 45f;
    public float mdv = 150f;
    public bool mdy = true;
}
