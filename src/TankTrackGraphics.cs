/*
 * The visible tread of a tank track: its wheels turn at the track's rpm (maxRPM here, capped at
 * the track's top rpm), whether that rpm comes from the colliders of a local machine or from the
 * distance a remote machine travelled.
 */
using UnityEngine;

public sealed class TankTrackGraphics : MonoBehaviour
{
    public Transform[] wheelsToRotate = new Transform[0];

    CubeTankTrack _track;

    /// <summary>
    /// The turns a minute the tread shows now.
    /// </summary>
    public float maxRPM { get; private set; }

    void Awake()
    {
        _track = GetComponent<CubeTankTrack>();
    }

    void Update()
    {
        if (_track == null)
        {
            return;
        }
        maxRPM = Mathf.Min(_track.GetRpm(), _track.maxRPM);
        float degrees = maxRPM / 60f * 360f * Time.deltaTime;
        for (int i = 0; i < wheelsToRotate.Length; i++)
        {
            if (wheelsToRotate[i] != null)
            {
                wheelsToRotate[i].Rotate(Vector3.right, degrees, Space.Self);
            }
        }
    }
}
