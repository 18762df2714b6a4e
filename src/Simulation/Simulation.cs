/*
 * Plain serializable containers that group a TeslaRam's blade and arm objects, their matching
 * colliders, and its impact prefabs, camera-shake values and audio names. Each holds only public
 * fields and has no behaviour.
 */
using UnityEngine;
using System;

namespace Simulation
{
    [Serializable]
    public sealed class TeslaRamRenderers
    {
        public GameObject[] blades;
        public GameObject[] leftArm;
        public GameObject[] rightArm;
    }

    [Serializable]
    public sealed class TeslaRamColliders
    {
        public Collider[] blades;
        public Collider[] leftArm;
        public Collider[] rightArm;
    }

    [Serializable]
    public sealed class TeslaRamEffects
    {
        public GameObject impactEffectPrefab;

        public GameObject impactEffectPrefabE;

        public GameObject environmentImpactPrefab;

        public GameObject protoniumImpact;

        public GameObject protoniumImpactE;

        public float CameraShakeDuration;

        public float CameraShakeMag;

        /// <summary>
        /// Both audio defaults come from StringResolver when an instance is constructed, and
        /// serialized values can overwrite them.
        /// </summary>
        public string AudioOnEnabled = StringResolver.ResolveString(85241194);

        public string AudioOnImpact = StringResolver.ResolveString(85241095);
    }
}
