/*
 * What the spectator hint shows: an image and a line of text.
 */
using UnityEngine;

internal sealed class SpectatorHintData
{
    public Texture spectateHintTexture;
    public string spectateHintText;
}
