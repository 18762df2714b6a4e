/*
 * A fire timing controller that tells when its weapons' part of the battle has ended (the last of
 * its weapons is gone), as the telemetry collector listens for it.
 */
using System;

internal interface SceneEvents
{
    void AddOnEnded(Action listener);
}
