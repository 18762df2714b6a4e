/*
 * A part of the alignment rectifier effect that grows and shrinks with the machine it plays on:
 * ScaleSize multiplies its scale.
 */
using UnityEngine;

namespace Simulation
{
    public sealed class AlignmentRectifierParticleScaler : MonoBehaviour
    {
        public void ScaleSize(float scale)
        {
            transform.localScale *= scale;
        }
    }
}
