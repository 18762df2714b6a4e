/*
 * Put on a pooled effect object: once the effect has played (its particle systems and animations
 * stopped, or its time is up) the object goes back to the pool it came from.
 */
using UnityEngine;

internal sealed class AutoRecycleBehaviour : MonoBehaviour
{
    const float Lifetime = 5f;

    GameObjectPool _pool;
    int _poolId;
    float _shown;

    public void SetPool(GameObjectPool pool)
    {
        SetPool(pool, 0);
    }

    public void SetPool(GameObjectPool pool, int poolId)
    {
        _pool = pool;
        _poolId = poolId;
    }

    void OnEnable()
    {
        _shown = 0f;
    }

    void Update()
    {
        _shown += Time.deltaTime;
        if (_pool != null && (_shown >= Lifetime || !IsPlaying()))
        {
            _pool.Recycle(gameObject, _poolId);
        }
    }

    bool IsPlaying()
    {
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            if (particles.isPlaying)
            {
                return true;
            }
        }
        foreach (Animation animation in GetComponentsInChildren<Animation>())
        {
            if (animation.isPlaying)
            {
                return true;
            }
        }
        return false;
    }
}
