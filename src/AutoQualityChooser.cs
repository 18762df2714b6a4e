/*
 * Applies the graphics quality level the server advises in its reply to the bandwidth test (the
 * level is the reply's first value).
 */
using PlayerIOClient;
using UnityEngine;

internal sealed class AutoQualityChooser
{
    public void CalculateQualityLevels(Message message)
    {
        QualitySettings.SetQualityLevel(message.GetInt(0));
    }
}
