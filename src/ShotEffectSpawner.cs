/*
 * Shows pooled hit and projectile effects on machines. OnDependenciesInjected subscribes OnHit to
 * the chunk registry and preallocates the named hit effect. Initialize then supplies the two sound
 * event names and the projectile prefab, and caches the main camera. Each hit places effects at a
 * cube's world position and posts a Fabric sound event on the hit effect.
 */
using System;
using UnityEngine;
using Fabric;
using Svelto.DataStructures;
using Svelto.IoC;

internal sealed class ShotEffectSpawner : ComponentBase2
{
    private string hitEvent;
    private string playerHitEvent;
    private GameObject projectilePrefab;
    private Transform cameraTransform;
    private ChunkEventRegistry targetSource;
    private GameObjectPool effectPool;
    private BodyLookup projectilePositions;
    private TargetIndexTable targetLocator;

    [Inject]
    internal ChunkEventRegistry TargetSource
    {
        private get
        {
            return targetSource;
        }
        set
        {
            targetSource = value;
        }
    }

    [Inject]
    internal GameObjectPool EffectPool
    {
        private get
        {
            return effectPool;
        }
        set
        {
            effectPool = value;
        }
    }

    [Inject]
    internal BodyLookup ProjectilePositions
    {
        private get
        {
            return projectilePositions;
        }
        set
        {
            projectilePositions = value;
        }
    }

    [Inject]
    internal TargetIndexTable TargetLocator
    {
        private get
        {
            return targetLocator;
        }
        set
        {
            targetLocator = value;
        }
    }

    public void Initialize(string a, string b, GameObject c)
    {
        hitEvent = a;
        playerHitEvent = b;
        projectilePrefab = c;
        // The setup delegate runs on each pooled object, which starts inactive and gets an
        // AutoRecycleBehaviour tied back to EffectPool.
        EffectPool.Preallocate(projectilePrefab, 5, delegate(GameObject pooled)
        {
            pooled.SetActive(false);
            AutoRecycleBehaviour autoRecycleBehaviour = pooled.AddComponent<AutoRecycleBehaviour>();
            autoRecycleBehaviour.SetPool(EffectPool);
        });
        // Camera.main is read only here, and projectile effects face this cached transform.
        cameraTransform = Camera.main.transform;
    }

    public void OnDependenciesInjected()
    {
        TargetSource.AddDespawnedListener(new Action<int, int, FasterList<CubeData>, TargetType>(OnHit));
        // The extra 1 passed here also goes to SetPool and to Use in ShowHitEffect, so all three
        // must agree. Each object gets a DisableAfterTime with life 2.
        EffectPool.Preallocate(StringResolver.ResolveString(85288959), 1, 5, delegate(GameObject pooled)
        {
            pooled.SetActive(false);
            DisableAfterTime disableAfterTime = pooled.AddComponent<DisableAfterTime>();
            disableAfterTime.life = 2f;
            AutoRecycleBehaviour autoRecycleBehaviour = pooled.AddComponent<AutoRecycleBehaviour>();
            autoRecycleBehaviour.SetPool(EffectPool, 1);
        });
    }

    private void OnHit(int shooter, int target, FasterList<CubeData> cubes, TargetType type)
    {
        // The target id is turned into a machine id first. cubes must hold at least one entry,
        // since cubes[0] is read.
        int machineID = TargetLocator.GetExtra(TargetType.Player, target);
        ShowHitEffect(machineID, cubes[0], playerHitEvent, TargetType.Player);
        ShowProjectileEffects(machineID, cubes, TargetType.Player);
    }

    private void ShowProjectileEffects(int a, FasterList<CubeData> b, TargetType c)
    {
        Rigidbody rigidbody = ProjectilePositions.GetRigidbody(TargetType.Player, a);
        // With a bound of 1, only b[0] gets a projectile effect.
        for (int i = 0; i < 1; i++)
        {
            // This setup delegate matches the one in Initialize, so objects that Use creates on
            // demand behave like the preallocated ones.
            GameObject gameObject = EffectPool.Use(projectilePrefab, null, delegate(GameObject pooled)
            {
                pooled.SetActive(false);
                AutoRecycleBehaviour autoRecycleBehaviour = pooled.AddComponent<AutoRecycleBehaviour>();
                autoRecycleBehaviour.SetPool(EffectPool);
            });
            gameObject.SetActive(true);
            Vector3 worldPosition = VoxelMath.GetWorldPosition(rigidbody.transform, b[i].GridPosition, c);
            gameObject.transform.position = worldPosition;
            Vector3 toCamera = cameraTransform.position - worldPosition;
            // LookRotation on the vector towards the camera turns the effect's forward axis to
            // face the viewer.
            gameObject.transform.rotation = Quaternion.LookRotation(toCamera);
            // Play(true) also starts child particle systems.
            gameObject.particleSystem.Play(true);
        }
    }

    public void ShowEffect(int a, CubeData b, TargetType c)
    {
        // Public entry that plays hitEvent, where OnHit plays playerHitEvent.
        ShowHitEffect(a, b, hitEvent, c);
    }

    private void ShowHitEffect(int a, CubeData b, string c, TargetType d)
    {
        Rigidbody rigidbody = ProjectilePositions.GetRigidbody(d, a);
        Vector3 position = VoxelMath.GetWorldPosition(rigidbody.transform, b.GridPosition, d);
        GameObject gameObject = EffectPool.Use(StringResolver.ResolveString(85288959), 1, null, delegate(GameObject pooled)
        {
            pooled.SetActive(false);
            DisableAfterTime disableAfterTime = pooled.AddComponent<DisableAfterTime>();
            disableAfterTime.life = 2f;
            AutoRecycleBehaviour autoRecycleBehaviour = pooled.AddComponent<AutoRecycleBehaviour>();
            autoRecycleBehaviour.SetPool(EffectPool, 1);
        });
        gameObject.SetActive(true);
        gameObject.transform.position = position;
        // The effect object is passed as the event's game object, so the sound is tied to the hit
        // position.
        EventManager.Instance.PostEvent(c, EventAction.PlaySound, null, gameObject);
    }
}
