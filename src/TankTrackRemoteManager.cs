/*
 * The tank tracks of a machine another player drives: its colliders are not simulated here, so
 * each track's rpm is worked out from how far the machine moved along its forward axis, which
 * drives the treads and the track sound.
 */
using System.Collections.Generic;
using Svelto.Ticker;
using UnityEngine;

internal sealed class TankTrackRemoteManager : ITickable
{
    readonly List<CubeTankTrack> _tracks = new List<CubeTankTrack>();
    Rigidbody _body;
    Vector3 _lastPosition;
    TankTrackAudio _audio;

    public void InitialiseMachineTankTracks(Rigidbody body, ITicker ticker)
    {
        CubeTankTrack[] tracks = body.GetComponentsInChildren<CubeTankTrack>();
        if (tracks.Length == 0)
        {
            return;
        }
        _body = body;
        _lastPosition = body.position;
        _tracks.AddRange(tracks);
        _audio = new TankTrackAudio(body, tracks);
        ticker.Add(this);
    }

    public void Tick(float deltaSec)
    {
        if (_body == null || deltaSec <= 0f || !_body.gameObject.activeInHierarchy)
        {
            return;
        }
        Vector3 position = _body.position;
        float speed = Mathf.Abs(Vector3.Dot(position - _lastPosition, _body.transform.forward)) / deltaSec;
        _lastPosition = position;
        _tracks.RemoveAll(track => track == null);
        for (int i = 0; i < _tracks.Count; i++)
        {
            _tracks[i].CalculateVisualRPMRatio(speed);
        }
        _audio.UpdateRpm(deltaSec);
    }
}
