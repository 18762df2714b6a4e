/*
 * The height of the battle map's ground: the height of the map's terrain where there is one,
 * else the world's zero level.
 */
using UnityEngine;

internal sealed class GroundHeight
{
    public float GetGroundHeight()
    {
        Terrain terrain = Object.FindObjectOfType<Terrain>();
        return terrain != null ? terrain.transform.position.y : 0f;
    }
}
