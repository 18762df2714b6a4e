/*
 * The battle camera: it follows the local player's machine from behind and above while it is
 * in play.
 */
using System;
using Svelto.ES.Legacy;
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class CameraController : IEngine, ITickable
{
    static readonly Vector3 Offset = new Vector3(0f, 4f, -10f);

    [Inject]
    internal TargetAssignments Players { private get; set; }

    [Inject]
    internal TargetIndexTable Machines { private get; set; }

    [Inject]
    internal BodyLookup Bodies { private get; set; }

    [Inject]
    internal ITargetRegistry InPlay { private get; set; }

    public void Tick(float deltaSec)
    {
        Camera camera = Camera.main;
        if (camera == null || !Players.HasPlayerSlot())
        {
            return;
        }
        int playerId = Players.GetPlayerSlot();
        if (!InPlay.IsAlive(TargetType.Player, playerId))
        {
            return;
        }
        Rigidbody body = Bodies.GetRigidbody(TargetType.Player, Machines.GetExtra(TargetType.Player, playerId));
        if (body != null)
        {
            camera.transform.position = body.position + body.rotation * Offset;
            camera.transform.LookAt(body.position);
        }
    }

    public Type[] AcceptedComponents()
    {
        return new Type[0];
    }

    public void Add(IComponent component)
    {
    }

    public void Remove(IComponent component)
    {
    }
}
