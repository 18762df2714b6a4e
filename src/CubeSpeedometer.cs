/*
 * A speedometer part: shows the speed its machine's speed monitor reports by turning its needle,
 * from 0 degrees at rest to maxNeedleAngle at maxSpeed.
 */
using UnityEngine;

public sealed class CubeSpeedometer : MonoBehaviour
{
    public Transform needle;
    public float maxSpeed = 50f;
    public float maxNeedleAngle = 270f;

    internal void SetFillUpdateDelegate(SpeedMonitor monitor)
    {
        monitor.Subscribe(OnSpeedChanged, OnActiveChanged);
    }

    void OnSpeedChanged(float speed)
    {
        if (needle != null)
        {
            needle.localRotation = Quaternion.AngleAxis(Mathf.Clamp01(speed / maxSpeed) * maxNeedleAngle, Vector3.forward);
        }
    }

    void OnActiveChanged(bool active)
    {
    }
}
