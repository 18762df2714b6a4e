/*
 * The sound of a machine's jets: it plays while at least one jet thrusts and stops when none
 * does; its thrust parameter is the share of the machine's jets thrusting.
 */
using Fabric;
using UnityEngine;

public sealed class MachineJetAudio : MonoBehaviour
{
    public string jetEvent = string.Empty;
    public string thrustParameter = string.Empty;

    CubeJet[] _jets = new CubeJet[0];
    bool _playing;

    void Start()
    {
        _jets = GetComponentsInChildren<CubeJet>();
    }

    void Update()
    {
        if (_jets.Length == 0)
        {
            return;
        }
        int thrusting = 0;
        for (int i = 0; i < _jets.Length; i++)
        {
            if (_jets[i] != null && _jets[i].gameObject.activeSelf && _jets[i].input)
            {
                thrusting++;
            }
        }
        if (thrusting > 0 && !_playing)
        {
            EventManager.Instance.PostEvent(jetEvent, EventAction.PlaySound, null, gameObject);
            _playing = true;
        }
        else if (thrusting == 0 && _playing)
        {
            EventManager.Instance.PostEvent(jetEvent, EventAction.StopSound, null, gameObject);
            _playing = false;
        }
        if (_playing)
        {
            EventManager.Instance.SetParameter(jetEvent, thrustParameter, (float)thrusting / _jets.Length, gameObject);
        }
    }

    void OnDisable()
    {
        if (_playing)
        {
            EventManager.Instance.PostEvent(jetEvent, EventAction.StopSound, null, gameObject);
            _playing = false;
        }
    }
}
