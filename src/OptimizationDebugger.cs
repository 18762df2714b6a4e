/*
 * An empty component: attaching it adds no behaviour.
 */
using UnityEngine;
using Svelto.SignalChain;

public sealed class OptimizationDebugger : MonoBehaviour
{
}
