/*
 * Wraps a NanoBeamWeapon built from the injected HealingDistributor and passes Unity's lifecycle
 * on to it: Start initializes it, Update ticks it, LateUpdate ends the frame's shot, and enable or
 * disable equips or unequips it.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    public class NanoBeam : BaseWeapon
    {
        public BeamEffects beamEffects;
        public BeamStats beamStats;

        private NanoBeamWeapon _selfBridge;

        [Inject]
        internal HealingDistributor Dependencies { private get; set; }

        internal override WeaponController GetBeamLogic()
        {
            return _selfBridge;
        }

        /// <summary>
        /// The bridge is built here, before the base implementation runs, so that Start, Update and
        /// OnEnable find it in place.
        /// </summary>
        public override void OnDependenciesInjected()
        {
            _selfBridge = new NanoBeamWeapon(Dependencies, this);
            
            base.OnDependenciesInjected();
        }

        private void Start()
        {
            _selfBridge.Initialize(this);
        }
        
        private void Update()
        {
            _selfBridge.Tick();
        }

        private void LateUpdate()
        {
            _selfBridge.EndShot();
        }
        
        private void OnEnable()
        {
            // OnEnable can fire before injection has built the bridge, and the null check skips
            // equipping in that case.
            if (_selfBridge != null)
                _selfBridge.OnEquip();
        }

        private void OnDisable()
        {
            if (_selfBridge != null)
                _selfBridge.OnUnequip();
        }
    }
}
