/*
 * Plays one track sound on a child object placed at the body's centre of mass and feeds it an RPM
 * ratio. The sound event comes from the track whose level is nearest the average. UpdateRpm starts
 * the sound when any track object is active, stops it when none are, and sets the RPM parameter on
 * each call.
 */
using System.Collections.Generic;
using Fabric;
using UnityEngine;

internal sealed class TankTrackAudio
{
	private GameObject _audioObject;
	private bool _isPlaying;
	private List<TankTrackGraphics> _tracks = new List<TankTrackGraphics>();
	private Dictionary<TankTrackGraphics, float> _maxRpms = new Dictionary<TankTrackGraphics, float>();
	private string _audioEvent = StringResolver.ResolveString(85313778);
	private string _rpmParameter = StringResolver.ResolveString(85237530);

	public TankTrackAudio(Rigidbody body, CubeTankTrack[] tracks)
	{
		_audioObject = new GameObject(StringResolver.ResolveString(85237525));
		Transform audioTransform = _audioObject.GetComponent<Transform>();
		audioTransform.parent = body.GetComponent<Transform>();
		audioTransform.position = body.worldCenterOfMass;
		for (int i = 0; i < tracks.Length; i++)
		{
			CubeTankTrack track = tracks[i];
			TankTrackGraphics graphics = track.GetComponent<TankTrackGraphics>();
			_tracks.Add(graphics);
			// Each track's maxRPM is recorded at build time as the reference for the ratio in
			// UpdateRpm.
			_maxRpms[graphics] = track.maxRPM;
		}
		SelectAudioEvent(tracks);
	}

	public void UpdateRpm(float rpm)
	{
		if (_tracks.Count > 0)
		{
			int activeCount = 0;
			float rpmRatio = 0f;
			for (int i = 0; i < _tracks.Count; i++)
			{
				TankTrackGraphics graphics = _tracks[i];
				if (graphics.gameObject.activeSelf)
				{
					// The ratio is the current maxRPM over the recorded one, taking the highest
					// across active tracks; for example, 50 over 100 gives 0.5.
					float ratio = graphics.maxRPM / _maxRpms[graphics];
					rpmRatio = Mathf.Max(rpmRatio, ratio);
					activeCount++;
				}
			}
			if (activeCount == 0 && _isPlaying)
			{
				Stop();
			}
			else if (activeCount > 0 && !_isPlaying)
			{
				Play();
			}
			SetRpmParameter(rpmRatio);
		}
	}

	private void SelectAudioEvent(CubeTankTrack[] tracks)
	{
		if (tracks.Length == 0)
		{
			return;
		}
		int totalLevel = 0;
		for (int i = 0; i < tracks.Length; i++)
		{
			totalLevel += tracks[i].Level;
		}
		// Uses integer division: levels 1, 2 and 4 give 7 / 3 = 2, so the level-2 track is chosen.
		// On ties the earlier track stays, because the test is strict.
		int averageLevel = totalLevel / tracks.Length;
		CubeTankTrack closest = tracks[0];
		for (int i = 0; i < tracks.Length; i++)
		{
			CubeTankTrack track = tracks[i];
			if (Mathf.Abs(track.Level - averageLevel) < Mathf.Abs(closest.Level - averageLevel))
			{
				closest = track;
			}
		}
		_audioEvent = closest.audioEvent;
	}

	private void Play()
	{
		EventManager.Instance.PostEvent(_audioEvent, EventAction.PlaySound, null, _audioObject);
		_isPlaying = true;
	}

	private void Stop()
	{
		EventManager.Instance.PostEvent(_audioEvent, EventAction.StopSound, null, _audioObject);
		_isPlaying = false;
	}

	private void SetRpmParameter(float value)
	{
		EventManager.Instance.SetParameter(_audioEvent, _rpmParameter, value, _audioObject);
	}
}
