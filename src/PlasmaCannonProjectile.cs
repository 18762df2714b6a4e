/*
 * A plasma cannon's shot in flight. Init launches it from the muzzle with its velocity; each frame
 * it moves on and casts the weapon's ray over the way it moved. When it strikes something, the
 * shooter's own shot resolves its hits through the weapon (the blast and the damage); another
 * player's shot only ends, as its hits come from the game server. A shot that flies past the
 * weapon's range or time ends without a blast.
 */
using UnityEngine;

internal sealed class PlasmaCannonProjectile : MonoBehaviour
{
    bool _isOwnShot;
    Vector3 _launchPosition;
    Vector3 _velocity;
    PlasmaCannonController _weapon;
    HitScan.Context _context;
    string _trailAudio;
    float _flightTime;
    bool _flying;

    public void Init(bool isOwnShot, Vector3 origin, Vector3 velocity, PlasmaCannonController weapon, TargetObjectProvider targetingSystem, TargetAssignments targetSelector, TargetIndexTable audioPlayer, CameraProbe shotSpawner, bool isEnemy, int shooterId, string trailAudio, bool isBot)
    {
        _isOwnShot = isOwnShot;
        _launchPosition = origin;
        _velocity = velocity;
        _weapon = weapon;
        _context = new HitScan.Context();
        _context.targetingSystem = targetingSystem;
        _context.targetSelector = targetSelector;
        _context.audioPlayer = audioPlayer;
        _context.shotSpawner = shotSpawner;
        _context.layerName = isEnemy ? HitScan.EnemyLayerName : HitScan.AllyLayerName;
        _context.targetId = shooterId;
        _context.isAi = isBot;
        _trailAudio = trailAudio;
        _flightTime = 0f;
        _flying = true;
        transform.position = origin;
        if (_trailAudio != null)
        {
            Fabric.EventManager.Instance.PostEvent(_trailAudio, Fabric.EventAction.PlaySound, null, gameObject);
        }
    }

    private void Update()
    {
        if (!_flying)
        {
            return;
        }
        Vector3 position = transform.position;
        Vector3 step = _velocity * Time.deltaTime;
        _flightTime += Time.deltaTime;

        HitScan.RayInput ray = new HitScan.RayInput();
        ray.origin = position;
        ray.direction = step.normalized;
        ray.range = step.magnitude;
        HitScan.RayResult result = new HitScan.RayResult();
        result.normal = Vector3.up;
        if (ray.range > 0f && HitScan.Cast(ref ray, ref _context, ref result))
        {
            transform.position = result.hitPoint;
            Land(result);
            return;
        }

        transform.position = position + step;
        if (_flightTime >= _weapon.GetMaxTime() || Vector3.Distance(_launchPosition, transform.position) >= _weapon.GetMaxRange())
        {
            End();
        }
    }

    void Land(HitScan.RayResult result)
    {
        if (_isOwnShot)
        {
            bool damageable = TargetTypeUtility.IsDamageable(result.targetType);
            ChunkStorage storage = damageable ? _context.shotSpawner.FindGrid(result.targetType, result.targetId) : null;
            _weapon.ResolveHits(damageable && !result.hitProtected, result.hitSelf, result.hitOwnMachine, false, result.hitInfo.hitCell,
                result.targetId, _launchPosition, result.hitPoint, result.normal, _flightTime, storage, result.targetType);
        }
        End();
    }

    void End()
    {
        _flying = false;
        if (_trailAudio != null)
        {
            Fabric.EventManager.Instance.PostEvent(_trailAudio, Fabric.EventAction.StopSound, null, gameObject);
        }
        gameObject.SetActive(false);
    }
}
