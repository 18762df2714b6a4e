/*
 * Teleport cooldown contract: callers ask whether a teleport is allowed, mark when an attempt
 * starts and ends, read the cooldown time, and subscribe to cooldown and attempt events.
 */
using System;

public interface ITeleportCooldownController
{
    event Action OnCooldownRestart;

    event Action OnTeleportAttemptStart;

    event Action OnTeleportAttemptEnd;

    event Action OnCooldownDeactivated;

    float GetCooldownTime();

    bool TeleportIsAllowed();

    void TeleportAttemptStarted();

    void TeleportAttemptEnded();
}
