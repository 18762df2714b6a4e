/*
 * A nano beam's damage and healing as the local player sends it: the hit cube's cell and its
 * target, whether the beam heals, whether it stopped, the hit offset on the target, the shooter
 * and its weapon's cell, the cubes damaged (targets) and healed, and the time. It goes out as the
 * nano beam hit the game server passes on; where the beam starts and ends is not sent.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class NanoBeamData : EffectSource
{
    public NanoBeamData(Vector3 origin, Vector3 hitPoint, Byte3 targetCell, int targetId, bool isHealing, bool stopped, Vector3 hitOffset, int shooterId, Byte3 weaponCell, List<FireRequest> targets, List<FireRequest> healed, float time)
        : base(shooterId, targetId, weaponCell, hitOffset, targetCell, targets, healed, isHealing, stopped, time)
    {
    }

    public List<FireRequest> targets
    {
        get { return _primaryCubes; }
    }
}
