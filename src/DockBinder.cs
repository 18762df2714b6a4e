/*
 * Collects the CubeHoverBlade components under a root and acts as their shared hover-height
 * source. Register wires each blade to this binder and adds the binder to the ticker. Each tick
 * drops destroyed blades and recounts active ones. When the count changes, it pushes the new count
 * to active blades and reapplies the functionals flag. The alignment-rectifier calls switch that
 * flag for every blade. Blades report desired heights here, and this class keeps the lowest. It
 * can also average the heights of the other active blades.
 */
using Svelto.ES.Legacy;
using System.Collections.Generic;
using Svelto.Ticker;
using UnityEngine;

internal sealed class DockBinder : CubeHoverBladeBase, IComponent, ITickable
{
    public DockBinder()
    {
    }

    public float GetLowestDesiredHeight()
    {
        return lowestDesiredHeight;
    }

    public void Register(UnityEngine.GameObject root, Svelto.Ticker.ITicker ticker)
    {
        CubeHoverBlade[] array = root.GetComponentsInChildren<CubeHoverBlade>();
        // With no blades found the binder returns before it is added to the ticker, so it is never
        // ticked.
        if (array.Length == 0)
        {
            return;
        }

        // Blades from repeated Register calls accumulate in the same list.
        blades.AddRange(array);
        for (var i = 0; i < blades.Count; i++)
        {
            blades[i].SetHoverHeightSource(this);
        }

        ticker.Add(this);
    }

    public void ReportDesiredHeight(float height)
    {
        // Keeps a running minimum that only goes down; nothing here resets it.
        if (height < lowestDesiredHeight)
        {
            lowestDesiredHeight = height;
        }
    }

    public void AlignmentRectifierStarted()
    {
        functionalsEnabled = false;
        ApplyFunctionalsEnabled();
    }

    public void AlignmentRectifierEnded()
    {
        functionalsEnabled = true;
        ApplyFunctionalsEnabled();
    }

    public void Tick(float deltaTime)
    {
        // Unity's overloaded null check also matches destroyed blades, so this drops them before
        // counting.
        blades.RemoveAll(delegate(CubeHoverBlade o) { return o == null; });
        var num = 0;
        for (var i = 0; i < blades.Count; i++)
        {
            var cubeHoverBlade = blades[i];
            if (cubeHoverBlade.gameObject.activeSelf)
            {
                num++;
            }
        }

        // The count starts at 0, so the first tick with any active blade pushes the count and the
        // functionals flag.
        if (activeBladeCount != num)
        {
            SetActiveBladeCount(num);
            ApplyFunctionalsEnabled();
        }
    }

    private void ApplyFunctionalsEnabled()
    {
        for (var i = 0; i < blades.Count; i++)
        {
            var cubeHoverBlade = blades[i];
            cubeHoverBlade.SetFunctionalsEnabled(functionalsEnabled);
        }
    }

    private void SetActiveBladeCount(int count)
    {
        activeBladeCount = count;
        for (var i = 0; i < blades.Count; i++)
        {
            var cubeHoverBlade = blades[i];
            if (cubeHoverBlade.gameObject.activeSelf)
            {
                // Only active blades receive the count; inactive blades keep the value they last
                // had.
                cubeHoverBlade.numHoverBlades = count;
            }
        }
    }

    /// <summary>
    /// Starts the sum at 1E-05, so the result is never exactly zero. With no other active blade it
    /// returns 1E-05. Example: other active blades wanting 2 and 4 give (0.00001 + 6) / 2 =
    /// 3.000005.
    /// </summary>
    public float GetAverageHoverHeightExcluding(CubeHoverBlade excluded)
    {
        var num = 1E-05f;
        var num2 = 0;
        for (var i = 0; i < blades.Count; i++)
        {
            var cubeHoverBlade = blades[i];
            if (cubeHoverBlade.gameObject.activeSelf && cubeHoverBlade != excluded)
            {
                num += cubeHoverBlade.GetDesiredHoverHeight();
                num2++;
            }
        }

        if (num2 > 0)
        {
            num /= (float) num2;
        }

        return num;
    }

    /// <summary>
    /// Starts at float.MaxValue so the first reported height always becomes the minimum.
    /// </summary>
    private float lowestDesiredHeight = 3.40282347E+38f;
    private int activeBladeCount;
    private List<CubeHoverBlade> blades = new List<CubeHoverBlade>();
    private bool functionalsEnabled = true;
}
