/*
 * The cooldown between two teleports of the local machine. An attempt starts when the player asks
 * for a teleport and ends a moment later; a teleport allowed during an attempt restarts the
 * cooldown, and no teleport is allowed until it has run out.
 */
using System;
using System.Collections;
using UnityEngine;

internal sealed class TeleportCooldownController : ITeleportCooldownController
{
    const float CooldownSeconds = 30f;

    float _cooldownEnd;
    bool _teleportedInAttempt;

    public event Action OnCooldownRestart = delegate { };
    public event Action OnTeleportAttemptStart = delegate { };
    public event Action OnTeleportAttemptEnd = delegate { };
    public event Action OnCooldownDeactivated = delegate { };

    /// <summary>
    /// The seconds left before the next teleport is allowed.
    /// </summary>
    public float GetCooldownTime()
    {
        return Mathf.Max(0f, _cooldownEnd - Time.time);
    }

    public bool TeleportIsAllowed()
    {
        bool allowed = GetCooldownTime() <= 0f;
        if (allowed)
        {
            _teleportedInAttempt = true;
        }
        return allowed;
    }

    public void TeleportAttemptStarted()
    {
        _teleportedInAttempt = false;
        OnTeleportAttemptStart();
    }

    public void TeleportAttemptEnded()
    {
        OnTeleportAttemptEnd();
        if (_teleportedInAttempt)
        {
            _teleportedInAttempt = false;
            _cooldownEnd = Time.time + CooldownSeconds;
            OnCooldownRestart();
            TaskRunner.Instance.Run(WaitForCooldown(_cooldownEnd), true);
        }
    }

    IEnumerator WaitForCooldown(float end)
    {
        while (Time.time < end)
        {
            yield return null;
        }
        if (end == _cooldownEnd)
        {
            OnCooldownDeactivated();
        }
    }
}
