using UnityEngine;

/// <summary>
/// This client simply stores the time received from the server.
/// </summary>
internal sealed class ServerTimeClient : IServerTimeClient
{
    private float _time;
    public float time
    {
        get
        {
            return _time;
        }
        set
        {
            _time = value;
        }
    }
}
