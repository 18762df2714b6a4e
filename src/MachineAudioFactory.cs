/*
 * Builds a machine's physics group and adds motor, jet and hover-blade audio behaviours to its
 * vehicle controller object. It also sets up one fire timing behaviour per weapon object. That
 * timing is shared by every BaseWeapon found under the object and set as the descriptor's ammo
 * source. Primary and secondary setup differ only in which timing ComponentEvents supplies: the
 * plain one or the charging-offset one.
 */
using Svelto.DataStructures;
using Svelto.Factories;
using UnityEngine;

internal static class MachineAudioFactory
{
    private static void BuildMachineSoundMonoBehaviours(IMonoBehaviourFactory factory, BodyPart target,
                ref WeaponTargetingData descriptor)
    {
        var go = target.vehicleComponentController.gameObject;
        
        factory.Build<MachineMotorAudio>(() => go.AddComponent<MachineMotorAudio>());
        factory.Build<MachineJetAudio>(() => go.AddComponent<MachineJetAudio>());
        factory.Build<MachineHoverBladeAudio>(() => go.AddComponent<MachineHoverBladeAudio>());
    }

    public static void AttachPrimaryFireTiming(ComponentEvents simulationEngine, IMonoBehaviourFactory monoBehaviourFactory, WeaponTargetingData descriptor, GameObject weaponGameObject)
    {
        SetupFireTiming(simulationEngine, monoBehaviourFactory, descriptor, weaponGameObject, true);
    }
    
    public static void AttachSecondaryFireTiming(ComponentEvents simulationEngine, IMonoBehaviourFactory monoBehaviourFactory, WeaponTargetingData descriptor, GameObject weaponGameObject)
    {
        SetupFireTiming(simulationEngine, monoBehaviourFactory, descriptor, weaponGameObject, false);
    }
    
    private static void SetupFireTiming(ComponentEvents simulationEngine, IMonoBehaviourFactory monoBehaviourFactory, WeaponTargetingData descriptor, GameObject weaponGameObject, bool hasDefaultChargeTimeOffset)
    {
        BaseWeapon[] weapons = weaponGameObject.GetComponentsInChildren<BaseWeapon>();
        // With no weapons under the object, nothing is added and the descriptor is left unchanged.
        if (weapons.Length > 0)
        {
            var fireTimingMBS = monoBehaviourFactory.Build<Simulation.FireTimingMonoBehaviour>(()=>weaponGameObject.AddComponent<Simulation.FireTimingMonoBehaviour>());
            if (hasDefaultChargeTimeOffset)
                fireTimingMBS.fireTiming = simulationEngine.getFireTiming(weapons[0].GetType(), fireTimingMBS);
            else
                fireTimingMBS.fireTiming = simulationEngine.getFireTimingChargingOffset(weapons[0].GetType(), fireTimingMBS);
            
            foreach (BaseWeapon weapon in weapons)
            {
                // Existing weapon components go to the factory as they are, and none is created.
                monoBehaviourFactory.Build<BaseWeapon>(() => weapon);
                weapon.GetEntityDescriptor().weaponInputFireTiming = fireTimingMBS.fireTiming;
            }
            
            descriptor.ammoSource = fireTimingMBS.fireTiming;
        }
    }

    public static BodyPart CreateMachine(WeaponTargetingData entity, FasterList<Transform> transforms, FasterList<CubeData> cubes, Transform[] weaponTransforms,
        Vector3 spawnLocation, Vector3 spawnDirection, Quaternion spawnRotation, IMonoBehaviourFactory monoBehaviourFactory, ChunkStorage chunkStorage, TargetType targetType)
    {
        var target = PhysicsBodyBuilder.BuildPhysicsGroup(entity, transforms, cubes, weaponTransforms, spawnLocation, spawnDirection, spawnRotation, chunkStorage, targetType);
        // The physics group must exist first, because the sound behaviours are added to its
        // controller's GameObject.
        BuildMachineSoundMonoBehaviours(monoBehaviourFactory, target, ref entity);
        return target;
    }
}
