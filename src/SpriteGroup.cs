/*
 * Mutable record of a tick range and a UISprite list, which starts null.
 */
using System.Collections.Generic; 
using UnityEngine;

internal sealed class SpriteGroup 
{
    public uint firstTick;
    public uint lastTick;
    public List<UISprite> sprites;

    public SpriteGroup()
    {
    }
}
