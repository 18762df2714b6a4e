/*
 * Adds each frame's elapsed time to the injected server-time client, so its time keeps advancing
 * between frames.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class ServerTimeClientTicker : MonoBehaviour
{
    [Inject]
    public IServerTimeClient serverTime
    {
        private get
        {
            return _serverTime;
        }
        set
        {
            _serverTime = value;
        }
    }

    private IServerTimeClient _serverTime;

    private void Update()
    {
        this.serverTime.time += Time.deltaTime;
    }
}
