/* Stand-in for the engine's Standard Assets image effect GlobalFog: plain, it keeps its fog colour. */
using UnityEngine;

public class GlobalFog : MonoBehaviour
{
    public Color globalFogColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
}
