/*
 * Drives one rail-gun shot visual. Awake caches the main camera and the smoke and beam materials.
 * Fire stretches the object from start to end and rescales the smoke tiling to the shot length.
 * Update then ages the shot: the smoke grows, spins and fades, the beam texture scrolls and is
 * hidden after beamLifeTime, and the whole object deactivates at lifeTime.
 */
using UnityEngine;

public class RailGunProjectile : MonoBehaviour
{
    public Transform smoke;
    public Transform beam;

    public float smokeScaleRate;
    public float smokeRotateRate;

    public float lifeTime;
    public float beamLifeTime;

    float lifeTimer;

    // Smoke effect.
    private Vector3 originalScale;
    private Transform cam;
    private Material smokeMat;
    private Material beamMat;
    private Vector3 change = Vector3.one;
    private Vector3 endPos;
    private float originalBeamDist;
    private float originalTiling;
    private Transform t;
    private Color col;


    private void Awake()
    {
        // Smoke effect.
        cam = Camera.main.transform;
        originalScale = smoke.localScale;
        change.z = 0.0f;
        smokeMat = smoke.GetComponentInChildren<MeshRenderer>().materials[0];
        beamMat = beam.GetComponentInChildren<MeshRenderer>().materials[0];
        col = smokeMat.GetColor("_TintColor");

        // The authored z scale is taken as the beam length for which the smoke tiling was made.
        originalBeamDist = transform.localScale.z;
        originalTiling = smokeMat.mainTextureScale.y;
    }

    public void Fire(Vector3 start, Vector3 end)
    {
        endPos = end;
        t = transform;
        // Earlier shots grew the smoke, so its scale is reset first.
        smoke.localScale = originalScale;

        t.position = start;
        var toCam = cam.position-t.position;
        t.LookAt(endPos, toCam);

        var lerpFactor = Vector3.Distance(start, endPos);

        // Smoke effect.
        var v = smokeMat.mainTextureScale;
        // For example, tiling 1, authored length 10 and a shot 30 long give tiling 3, so the
        // texture keeps its density.
        v.y = originalTiling*lerpFactor/originalBeamDist;
        smokeMat.mainTextureScale = v;

        t.localScale = new Vector3(t.localScale.x, t.localScale.y, lerpFactor);

        // FadeBeam hid the beam at the end of the previous shot.
        beam.gameObject.SetActive(true);
        lifeTimer = 0.0f;
    }

    public void Update()
    {
        lifeTimer += Time.deltaTime;

        RotateParticleEffect();
        ScaleParticleEffect();
        LookAtCamera();
        FadeBeam();
        FadeParticleEffect();

        SetInactive();
    }

    private void SetInactive()
    {
        if (lifeTimer >= lifeTime)
        {
            gameObject.SetActive(false);
        }
    }

    private void FadeBeam()
    {
        if (lifeTimer >= beamLifeTime)
        {
            beam.gameObject.SetActive(false);
        }
    }

    void ScaleParticleEffect()
    {
        // Smoke effect.
        var scale = smoke.localScale;
        // Growth per frame is proportional to the remaining time squared, so the smoke expands
        // fast at first and almost stops near lifeTime. Depth never grows because change.z is
        // zero.
        scale += change * (lifeTime - lifeTimer) * (lifeTime - lifeTimer) * smokeScaleRate;
        // Alpha falls linearly from 0.5 when the shot fires to 0 at lifeTime.
        col.a = (lifeTime - lifeTimer) * 0.5f / lifeTime;
        smokeMat.SetColor("_TintColor", col);
        smoke.localScale = scale;
    }

    void RotateParticleEffect()
    {
        // Smoke effect.
        var rot = smoke.localRotation;
        var euler = rot.eulerAngles;
        euler.z += lifeTime*(lifeTime - lifeTimer)*(lifeTime - lifeTimer)*smokeRotateRate;
        rot.eulerAngles = euler;
        smoke.localRotation = rot;
    }

    void FadeParticleEffect()
    {
        var change = lifeTimer/beamLifeTime;
        if (change <= 1.0f)
        {
            // The offset runs from 1 to 0 over beamLifeTime; halfway through it is 0.5.
            beamMat.mainTextureOffset = new Vector2(0.0f, 1.0f - change);
        }
    }

    void LookAtCamera()
    {
        var camVal = cam.position - beam.position;
        beam.LookAt(endPos, camVal);
    }
}
