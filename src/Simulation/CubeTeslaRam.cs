/*
 * The tesla ram cube: its settings as set on its prefab (the push and damage of a blade hit, the
 * blades, the arms' beams and protonium panels, the health below which blades retract, its
 * effects) and a TeslaRamController built once it is injected. The controller is initialised at
 * Start, restarted when the cube is enabled and shut down when it is disabled, and handles the
 * cube's collisions.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    public sealed class CubeTeslaRam : MonoBehaviour, IInjectable
    {
        public float forceMagnitude;
        public int damage;
        public float DamageRatioPassedToChassis;
        public float DamageRatioConducted;
        public float ProtoniumDamageScale = 1f;
        public TeslaRamEffects effects;
        public TeslaRamRenderers renderers;
        public TeslaRamColliders colliders;
        public float[] healthPercents;

        private TeslaRamController controller;

        [Inject] internal CameraProbe ChunkLookup { private get; set; }
        [Inject] internal TargetTransformRegistry Transforms { private get; set; }
        [Inject] internal TargetAssignments Teams { private get; set; }
        [Inject] internal TargetIndexTable Targets { private get; set; }
        [Inject] internal BodyLookup Bodies { private get; set; }
        [Inject] internal TargetObjectProvider TargetObjects { private get; set; }
        [Inject] internal CubeDamageDistributor DamageDistributor { private get; set; }
        [Inject] internal ICommandFactory CommandFactory { private get; set; }
        [Inject] internal GameObjectPool Pool { private get; set; }
        [Inject] internal WeaponFireDispatcher FireDispatcher { private get; set; }
        [Inject] internal TimedFlagTracker FlagTracker { private get; set; }
        [Inject] internal ButtonService2 Buttons { private get; set; }

        internal TeslaRamController GetController()
        {
            return controller;
        }

        public void OnDependenciesInjected()
        {
            controller = new TeslaRamController(ChunkLookup, Transforms, Teams, Targets, Bodies, TargetObjects,
                DamageDistributor, CommandFactory, Pool, FireDispatcher, FlagTracker, Buttons);
        }

        private void Start()
        {
            controller.Initialize(this);
        }

        private void OnEnable()
        {
            // Enabling can come before injection has built the controller.
            if (controller != null)
            {
                controller.Restart();
            }
        }

        private void OnDisable()
        {
            controller.Deactivate();
        }

        private void OnCollisionEnter(Collision collision)
        {
            controller.HandleCollisionEnter(collision);
        }

        private void OnCollisionStay(Collision collision)
        {
            controller.UpdateImpactPositions(collision);
        }

        private void OnCollisionExit(Collision collision)
        {
            controller.ReleaseImpactEffects(collision);
        }
    }
}
