/*
 * Plain record of a target's type and rigidbody, plus a per-CubeData hit counter that starts
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class TargetRecord
{
    public TargetType TargetType;
    public Rigidbody Body;
    public Dictionary<CubeData, int> hitCounts = new Dictionary<CubeData, int>();
}
