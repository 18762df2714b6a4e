/*
 * The protonium core in the world: it lies on the ground where it is dropped, rides above the
 * machine that picked it up, and goes away when it despawns. When its carrier picks it up, its
 * sphere shrinks away over shrinkSeconds while the particles take over.
 */
using Svelto.ES.Legacy;
using UnityEngine;

public sealed class ProtoniumCoreController : MonoBehaviour, IComponent
{
    public Transform coreSphere;
    public float carryHeight = 3f;
    public float shrinkSeconds = 0.5f;

    public ProtoniumCoreSpawnEffect McSpawnEffect { get; set; }

    Vector3 _sphereScale = Vector3.one;
    float _shrinkTime = -1f;

    void Awake()
    {
        if (coreSphere != null)
        {
            _sphereScale = coreSphere.localScale;
        }
    }

    public void PlaceCoreOnGround(Vector3 position)
    {
        transform.parent = null;
        transform.position = position;
        RestoreSphere();
        gameObject.SetActive(true);
    }

    public void AttachCoreToPlayer(Rigidbody carrier)
    {
        if (carrier == null)
        {
            return;
        }
        transform.parent = carrier.transform;
        transform.position = carrier.worldCenterOfMass + Vector3.up * carryHeight;
        gameObject.SetActive(true);
        ProtoniumCoreParticles particles = GetComponentInChildren<ProtoniumCoreParticles>();
        if (particles != null)
        {
            particles.playEffect = true;
        }
        else
        {
            ShrinkCoreSphere();
        }
    }

    public void DespawnCore()
    {
        transform.parent = null;
        gameObject.SetActive(false);
    }

    public void ShrinkCoreSphere()
    {
        _shrinkTime = 0f;
    }

    void Update()
    {
        if (_shrinkTime < 0f || coreSphere == null)
        {
            return;
        }
        _shrinkTime += Time.deltaTime;
        coreSphere.localScale = _sphereScale * Mathf.Clamp01(1f - _shrinkTime / shrinkSeconds);
        if (_shrinkTime >= shrinkSeconds)
        {
            _shrinkTime = -1f;
        }
    }

    void RestoreSphere()
    {
        _shrinkTime = -1f;
        if (coreSphere != null)
        {
            coreSphere.localScale = _sphereScale;
        }
    }
}
