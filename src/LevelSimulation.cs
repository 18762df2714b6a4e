/*
 * The AI side of an offline battle: the AI minds that play and the paths they follow. A weapon
 * whose machine is played by an AI is simulated rather than driven by the network.
 */
using System.Collections.Generic;
using Simulation;
using UnityEngine;

internal sealed class LevelSimulation
{
    static readonly List<AIMind> _minds = new List<AIMind>();
    readonly List<PathController> _paths = new List<PathController>();

    public void AddAI(AIMind mind)
    {
        _minds.Add(mind);
    }

    public void RemoveAI(AIMind mind)
    {
        _minds.Remove(mind);
    }

    public void AddPath(PathController path)
    {
        _paths.Add(path);
    }

    public IList<PathController> GetPaths()
    {
        return _paths;
    }

    public static bool IsSimulated(Transform part)
    {
        foreach (AIMind mind in _minds)
        {
            if (mind != null && part.IsChildOf(mind.transform))
            {
                return true;
            }
        }
        return false;
    }
}
