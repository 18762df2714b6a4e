/*
 * Pushes the parent rigidbody with an upward impulse and a levelling torque, and plays the part's
 * charge, loop and fire effects. Start takes the body from the parent, sets hasWings when the
 * parent holds an aerofoil, leg or hover blade, resolves the owner ids and preallocates one pooled
 * fire effect. Each Update takes one of two paths by isRegistered: AIUpdate turns edges of the
 * CubeInput pulse flag into ChargeController on and off calls, while PlayerUpdate fires the effect
 * and clears the flag. pulseTime, set on a pulse's rising edge, gates both ApplyForces and
 * FireSFX.
 */
using Fabric;
using System;
using UnityEngine;
using Svelto.IoC;

public sealed class CubeHAR : MonoBehaviour
{
    public bool                   isActive;
    public ParticleSystem[]       loopSFX;
    public GameObject             fireSFX;
    public int                    level;
    public float                  maxMass;
    public float                  accel;
    public float                  torqueNoWings;
    public float                  torqueWithWings;
    public string                 activeSound;
    public string                 loopSound;
    public string                 fireSound;
    public string                 chargeSound;

    private bool hasWings = false;

    #region Injected things

    [Inject]
    internal IChargeController ChargeController { private get; set; }

    [Inject]
    internal TargetObjectProvider TargetIdResolver { private get; set; }

    [Inject]
    internal TargetIndexTable TargetIndexer { private get; set; }

    [Inject]
    internal TargetAssignments Allegiance { private get; set; }

    [Inject]
    internal GameObjectPool FirePool { get; set; }

    #endregion



    private bool hasBeenPulsed;
    private float pulseTime = 0;
    private CubeInput cI;

    public Rigidbody Body { get; set; }
    public Transform cacheRBT { get; set; }

    private CubeInput GetCubeInput() { return cI; }
    public CubeInput cubeInput { set { cI = value; } }

    private bool applyForcesBool;
    private bool isRegistered;
    private bool isRodUndef;
    public bool applyForces { get { return applyForcesBool; } set { applyForcesBool = value; } }

    void Awake()
    {
        // Each instance gets its own CubeInput, kept in cI, from which the pulse flag is read.
        cubeInput = gameObject.AddComponent<CubeInput>();
    }

    void Start()
    {
        if(transform.parent != null)
        {
            Body = transform.parent.rigidbody;
            cacheRBT = Body.transform;
        }

        CubeAerofoil cubeAerofoil = transform.parent.GetComponentInChildren<CubeAerofoil>();
        if(cubeAerofoil != null)
        {
            // Any of the three part types counts; hasWings only picks which torque factor
            // ApplyForces uses.
            hasWings = true;
        }

        Simulation.CubeLeg cubeLeg = transform.parent.GetComponentInChildren<Simulation.CubeLeg>();

        if(cubeLeg != null)
        {
            hasWings = true;
        }

        CubeHoverBlade hoverBlade = transform.parent.GetComponentInChildren<CubeHoverBlade>();

        if(hoverBlade)
        {
            hasWings = true;
        }

        GameObject rootObjOfHAR = GameObjectUtility.GetRootObject(transform);
        int machineId = TargetIdResolver.GetInstanceId(TargetType.Player, rootObjOfHAR);
        int playerId = TargetIndexer.Get(TargetType.Player, machineId);
        
        // Selects the Update path and whether OnEnable and OnDisable touch ChargeController.
        isRegistered = Allegiance.IsPlayerSlot(playerId);  
        // Set before the direct OnEnable call so registration happens once setup is done; the
        // OnEnable Unity ran earlier did nothing.
        isRodUndef = true;
        OnEnable();

        EnableLSFX(false); 
        // One fire effect is created up front, inactive and wired to return itself to FirePool.
        FirePool.Preallocate(fireSFX, 1, item =>
        {
            item.SetActive(false);
            var beh = item.AddComponent<AutoRecycleBehaviour>();
            beh.SetPool(FirePool);
        });
    }

    private void EnableLSFX(bool enable)
    {
        foreach (ParticleSystem loop in loopSFX)
        {
            if (loop != null)
            {
                if (enable)
                {
                    loop.Play();
                }
                else
                {
                    loop.Stop();
                }
            }
        }
    }

    public void Activate()
    {
        EnableLSFX(true);

        isActive = true;
    }

    public void Deactivate()
    {
        EnableLSFX(false);

        isActive = false;

        EventManager.Instance.PostEvent(chargeSound, EventAction.StopSound, null, gameObject);
    }

    public void ApplyForces(bool playFX)
    {
        // With playFX set, nothing happens more than 2 s after the last pulse.
        if (playFX && Time.time - pulseTime > 2.0f) return;

        // Grows from 1 to 2 over the 2 s after a pulse; 1 s after, it is 1.5.
        float boostExtension = 1 + 0.5f * Mathf.Clamp(Time.time - pulseTime, 0, 2) * 1;

        Vector3 pushForce = Vector3.up - 0.5f * cacheRBT.forward;
        pushForce.Normalize();
        // Mass is capped at maxMass. Example: mass 300, maxMass 200 and accel 5 give an impulse of
        // 1000 along up tilted away from forward.
        pushForce *= Mathf.Clamp(Body.mass, 0, maxMass) * accel;
        Body.AddForce(pushForce, ForceMode.Impulse);

        float torqueMagnitude = 0;
        if(hasWings)
        {
            // Scales with tilt from world up: a 90 degree tilt gives 0.25 times clamped mass times
            // the torque factor times the boost.
            torqueMagnitude = (1.0f / 360.0f) * Vector3.Angle(Vector3.up, cacheRBT.up) * 
                Mathf.Clamp(Body.mass, 0, maxMass) * torqueWithWings * boostExtension;
        }
        else
        {
            torqueMagnitude = (1.0f / 360.0f) * Vector3.Angle(Vector3.up, cacheRBT.up) * 
                Mathf.Clamp(Body.mass, 0, maxMass) * torqueNoWings * boostExtension;
        }

        float angleToLeft  = Vector3.Angle(Vector3.up, cacheRBT.right);
        float angleToRight = Vector3.Angle(Vector3.up, -cacheRBT.right);

        // Turn the model to level out
        if(angleToLeft < angleToRight)
        {
            // The torque sign follows whichever side, right or left, points closer to world up.
            Body.AddTorque(cacheRBT.forward * -torqueMagnitude, ForceMode.Impulse);
        }
        else
        {
            Body.AddTorque(cacheRBT.forward * torqueMagnitude, ForceMode.Impulse);
        }
    }

    public void FireSFX(bool playFX)
    {
        if (playFX && Time.time - pulseTime > 2.0f) return;

        // The pooled effect is reparented to this part and restarted from time 0.
        var fireFX = FirePool.Use(fireSFX);

        fireFX.SetActive(true);
        fireFX.transform.position = transform.position;
        fireFX.transform.parent = transform;

        var ps = fireFX.GetComponentInChildren<ParticleSystem>();
        ps.Simulate(0);
        ps.Play();

        EventManager.Instance.PostEvent(chargeSound, EventAction.StopSound, null, gameObject);
        EventManager.Instance.PostEvent(activeSound, EventAction.StopSound, null, gameObject);
        EventManager.Instance.PostEvent(loopSound, EventAction.StopSound, null, gameObject);
        EventManager.Instance.PostEvent(fireSound, EventAction.PlaySound, null, gameObject);
    }

    public void StartCharge()
    {
        EventManager.Instance.PostEvent(chargeSound, EventAction.PlaySound, null, gameObject);
    }

    void Update()
    {
        if (isRegistered)
        {
            AIUpdate();
        }
        else
        {
            PlayerUpdate();
        }
    }

    private void AIUpdate()
    {
        // Falling edge of the pulse: switches the charge off, passing true.
        if (GetCubeInput().PulseAR == false && hasBeenPulsed == true)
        {
            hasBeenPulsed = false;
            ChargeController.HAR_Off(true);
        }

        if (GetCubeInput().PulseAR == true && hasBeenPulsed == false)
        {
            // Rising edge: records pulseTime and switches the charge on.
            pulseTime = Time.time;
            ChargeController.HAR_On();

            hasBeenPulsed = true;
        }

        if (GetCubeInput().PulseAR == true && hasBeenPulsed == true && isActive == true)
        {
            // While held and active, HAR_Off(false) is called on every frame past 2 s.
            if (Time.time - pulseTime > 2.0f)
            {
                ChargeController.HAR_Off(false);
            }
        }
    }

    private void PlayerUpdate()
    {
        // Fires on each pulse and clears the flag, so one pulse fires once.
        if (GetCubeInput().PulseAR == true)
        {
            FireSFX(false);
            GetCubeInput().ClearPulseAR();
        }
    }

    void OnEnable()
    {
        if (isRodUndef && isRegistered)
        {
            ChargeController.AddInstanceOfHARRegisterMap(this);
        }
    }

    void OnDisable()
    {
        if (isRodUndef && isRegistered)
        {
            ChargeController.RemoveInstanceOfHARRegisterMap(this);
        }
    }
}
