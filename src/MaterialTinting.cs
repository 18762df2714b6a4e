/*
 * Marks a machine as an enemy's or not: the renderers of an enemy machine are tinted red, the
 * others keep their colour.
 */
using UnityEngine;

internal static class MaterialTinting
{
    static readonly Color EnemyTint = Color.red;

    public static void ApplyHighlight(bool isEnemy, GameObject machine)
    {
        foreach (Renderer renderer in machine.GetComponentsInChildren<Renderer>())
        {
            if (renderer.material != null)
            {
                renderer.material.SetColor("_Color", isEnemy ? EnemyTint : Color.white);
            }
        }
    }
}
