/*
 * The sound of a machine's hover blades: it plays while any of its blades is active and its
 * speed parameter is the machine's speed over maxSpeed, at most 1.
 */
using Fabric;
using UnityEngine;

public sealed class MachineHoverBladeAudio : MonoBehaviour
{
    public string hoverEvent = string.Empty;
    public string speedParameter = string.Empty;
    public float maxSpeed = 30f;

    CubeHoverBlade[] _blades = new CubeHoverBlade[0];
    Rigidbody _body;
    bool _playing;

    void Start()
    {
        _blades = GetComponentsInChildren<CubeHoverBlade>();
        _body = GetComponentInChildren<Rigidbody>();
    }

    void Update()
    {
        if (_blades.Length == 0)
        {
            return;
        }
        bool active = false;
        for (int i = 0; i < _blades.Length; i++)
        {
            if (_blades[i] != null && _blades[i].gameObject.activeSelf)
            {
                active = true;
                break;
            }
        }
        if (active && !_playing)
        {
            EventManager.Instance.PostEvent(hoverEvent, EventAction.PlaySound, null, gameObject);
            _playing = true;
        }
        else if (!active && _playing)
        {
            EventManager.Instance.PostEvent(hoverEvent, EventAction.StopSound, null, gameObject);
            _playing = false;
        }
        if (_playing && _body != null)
        {
            EventManager.Instance.SetParameter(hoverEvent, speedParameter, Mathf.Clamp01(_body.velocity.magnitude / maxSpeed), gameObject);
        }
    }

    void OnDisable()
    {
        if (_playing)
        {
            EventManager.Instance.PostEvent(hoverEvent, EventAction.StopSound, null, gameObject);
            _playing = false;
        }
    }
}
