/*
 * Drives a railgun unit's charge-and-fire cycle through a four-state machine (AT_REST,
 * SPINNING_UP, FIRING, RESTING) that Tick advances once any registered weapon reports ready.
 * Registered weapons are kept sorted by level, highest first. Up to numChargeable of them are
 * charged one after another using the shared static charge times. Charged weapons wait in
 * firingQueue, and each fire press pops and fires the head. Between shots the controller rests for
 * the static fire delay, and Recharge can send a partly spent queue back into spin-up, with
 * sounds, muzzle flashes and events following each transition.
 */
using UnityEngine;
using System.Collections.Generic;
using Svelto.DataStructures;

internal partial class FireTimingController : ControllerBase, ILevelUpReceiver {
    LobbyStartTimer lobbyStartTimer;
    DelayedEventTicker delayedEventTicker;
    TargetAssignments targetAssignments;
    public static float sharedCooldown;
    List<RailGunWeapon> weapons = new List<RailGunWeapon>();
    FasterList<RailGunWeapon> firingQueue = new FasterList<RailGunWeapon>();
    RailGunSoundPlayer soundPlayer;
    /// <summary>
    /// Current phase: Tick dispatches on it, and GetChargeProgress and GetChargedCount read it.
    /// </summary>
    FireTimingController.FireState state;
    /// <summary>
    /// Time the weapon now charging needs, taken from chargeTimes or rechargeTimes and compared
    /// against chargeTimer on each spin-up tick.
    /// </summary>
    float currentChargeTime;
    /// <summary>
    /// Sum of the first numChargeable charge times, rebuilt by ComputeTotalChargeTime whenever the
    /// weapon list changes.
    /// </summary>
    float totalChargeTime = 1f;
    float chargeTimer;
    /// <summary>
    /// How many weapons take part in a cycle: the smaller of the weapon count and the number of
    /// charge times, set in RefreshWeapons.
    /// </summary>
    int numChargeable = 1;
    bool isLocalPlayer;
    /// <summary>
    /// Weapons charged so far in the current spin-up, which is also the index of the weapon that
    /// charges next.
    /// </summary>
    int numCharged;
    float chargeProgress;
    /// <summary>
    /// Time.time at which resting ends and firing may resume.
    /// </summary>
    float nextFireTime;
    float baseAccuracyDecay;
    float baseFireDelay;
    /// <summary>
    /// Fire-button state from the previous tick, so the spin-up shot sound plays once per press
    /// rather than on every tick.
    /// </summary>
    bool wasFirePressed;
    bool hasStarted;
    /// <summary>
    /// Events start as empty delegates so they can be invoked without a null check.
    /// </summary>
    System.Action _onUnitEnded = delegate { };
    public event System.Action onUnitEnded {
        add { _onUnitEnded += value; }
        remove { _onUnitEnded -= value; }
    }
    System.Action _onUnitStarted = delegate { };
    public event System.Action onUnitStarted {
        add { _onUnitStarted += value; }
        remove { _onUnitStarted -= value; }
    }
    System.Action _onSentryModeFullyCharged = delegate { };
    System.Action _onSentryModeBroken = delegate { };
    IMachineControl machineControl;
    public FireTimingController(Simulation.FireTimingMonoBehaviour fireTiming) {
        // Clears both flags and guarantees a non-null charge-time array so RefreshWeapons can read
        // its Length before any times are configured. The base accuracy window and fire delay are
        // captured here so LevelUp scales from these values instead of compounding.
        SetReady(false);
        SetFiring(false);
        if (GetChargeTimes() == null) {
            SetChargeTimes(new float[0]);
        }
        soundPlayer = fireTiming.RailGunSounds;
        lobbyStartTimer = fireTiming.LobbyCountdown;
        delayedEventTicker = fireTiming.ChargeTicker;
        targetAssignments = fireTiming.Assignments;
        state = FireTimingController.FireState.AT_REST;
        baseAccuracyDecay = WeaponAccuracyCalculator.repeatFireWindow;
        baseFireDelay = GetFireDelay();
    }
    public void AddCompleted(System.Action action) {
        _onSentryModeFullyCharged += action;
    }
    public void RemoveCompleted(System.Action action) {
        _onSentryModeFullyCharged -= action;
    }
    public void AddInterrupted(System.Action action) {
        _onSentryModeBroken += action;
    }
    public void RemoveInterrupted(System.Action action) {
        _onSentryModeBroken -= action;
    }
    public void SetMachineControl(IMachineControl control) {
        machineControl = control;
    }
    IMachineControl GetMachineControl() {
        return machineControl;
    }
    /// <summary>
    /// Charge time per weapon slot, shared by all instances; slot 0 belongs to the first weapon to
    /// charge.
    /// </summary>
    static float[] chargeTimes;
    public static float[] GetChargeTimes() {
        return chargeTimes;
    }
    public static void SetChargeTimes(float[] times) {
        chargeTimes = times;
    }
    /// <summary>
    /// Recharge durations indexed by the number of weapons still to charge minus one, read by
    /// Recharge and ComputeRemainingDelay.
    /// </summary>
    static float[] rechargeTimes;
    public static float[] GetRechargeTimes() {
        return rechargeTimes;
    }
    public static void SetRechargeTimes(float[] times) {
        rechargeTimes = times;
    }
    static float fireDelay;
    public static float GetFireDelay() {
        return fireDelay;
    }
    public static void SetFireDelay(float delay) {
        fireDelay = delay;
    }
    public override float GetTotalChargeTime() {
        return totalChargeTime;
    }
    /// <summary>
    /// Scales from the values captured at construction, so repeated level-ups do not stack: a base
    /// delay of 0.5 with railFireDelay 0.8 gives 0.4 every time.
    /// </summary>
    public void LevelUp(OverclockerLevelData levelData) {
        WeaponAccuracyCalculator.repeatFireWindow = levelData.railgunAccuracyDecayTime * baseAccuracyDecay;
        SetFireDelay(baseFireDelay * levelData.railFireDelay);
    }
    public int GetWeaponCount() {
        return weapons.Count;
    }
    /// <summary>
    /// Counts charged weapons only while spinning up or firing, capped by the queue length so
    /// weapons already fired drop out.
    /// </summary>
    public int GetChargedCount() {
        if (state == FireTimingController.FireState.SPINNING_UP || state == FireTimingController.FireState.FIRING) {
            return Mathf.Min(numCharged, firingQueue.Count);
        }
        return 0;
    }
    public void SetSharedCooldown(float value) {
        sharedCooldown = value;
    }
    public float GetSharedCooldown() {
        return sharedCooldown;
    }
    public bool __ne2e608c48fca83a3c67a5c2f() {
        return true;
    }
    public override bool IsFiring() {
        return isFiring;
    }
    bool isFiring;
    public void SetFiring(bool value) {
        isFiring = value;
    }
    bool isReady;
    public override bool FiredThisFrame() {
        return isReady;
    }
    public void SetReady(bool value) {
        isReady = value;
    }
    /// <summary>
    /// Returns 0 at rest and 1 once fully charged (firing or resting); otherwise it gives the
    /// current weapon's fraction of its own charge time, not of the total.
    /// </summary>
    public float GetChargeProgress() {
        if (state == FireTimingController.FireState.AT_REST) {
            return 0.0f;
        } else if (state == FireTimingController.FireState.FIRING || state == FireTimingController.FireState.RESTING) {
            return 1.0f;
        }
        return chargeProgress;
    }
    public override void OnOwnerSet(int playerSlot) {
        // Recharge acts only when this is true.
        isLocalPlayer = targetAssignments.IsPlayerSlot(playerSlot);
        delayedEventTicker.SetDuration(this, playerSlot);
    }
    public RailGunWeapon GetFirstActiveShot() {
        if (weapons.Count > 0) {
            return weapons[0];
        }
        return null;
    }
    /// <summary>
    /// With no weapon in FIRING state the full charge time is returned. Otherwise the result is one
    /// recharge time plus the later charge times. For example, with numChargeable 3 and one weapon
    /// firing, numRemaining is 2 and the result is rechargeTimes[1] + chargeTimes[1].
    /// </summary>
    public float ComputeRemainingDelay() {
        int numUnitsFiring = 0;
        for (int i = 0; i < weapons.Count; i++) {
            if (weapons[i].GetState() == FireTimingController.FireState.FIRING) {
                numUnitsFiring++;
            }
        }
        if (numUnitsFiring == 0) {
            return totalChargeTime;
        }
        int numRemaining = numChargeable - numUnitsFiring;
        float timeToFully = GetRechargeTimes()[Mathf.Max(0, numRemaining - 1)];
        for (int i = 1; i < numRemaining; i++) {
            timeToFully += GetChargeTimes()[i];
        }
        return timeToFully;
    }
    public override void OnWeaponRegistered(WeaponController weapon) {
        AddWeapon(weapon);
    }
    void AddWeapon(WeaponController weapon) {
        // The first weapon to arrive raises onUnitStarted, and a weapon added during spin-up joins
        // the queue at once.
        if (weapons.Count == 0) {
            _onUnitStarted();
        }
        weapons.Add(weapon as RailGunWeapon);
        if (state == FireTimingController.FireState.SPINNING_UP) {
            firingQueue.Add(weapon as RailGunWeapon);
        }
        RefreshWeapons();
    }
    public override void OnWeaponUnregistered(WeaponController weapon) {
        RemoveWeapon(weapon as RailGunWeapon);
    }
    void RemoveWeapon(RailGunWeapon weapon) {
        weapons.Remove(weapon);
        firingQueue.Remove(weapon);
        RefreshWeapons();
        // Removing the last weapon stops its charging sound and raises onUnitEnded, after
        // RefreshWeapons has already set the state to AT_REST.
        if (GetWeaponCount() <= 0) {
            if (weapon != null) {
                soundPlayer.StopCharging(weapon.Origin.gameObject);
            }
            _onUnitEnded();
        }
    }
    void RefreshWeapons() {
        // Drops destroyed weapons, then orders them by Stats.Level descending so the highest-level
        // weapons are charged and fired first.
        weapons.RemoveAll(weapon => weapon == null);
        weapons.Sort((first, second) => {
            int levelA = first.Stats.Level;
            int levelB = second.Stats.Level;
            if (levelA > levelB) {
                return -1;
            } else if (levelB > levelA) {
                return 1;
            }
            return 0;
        });
        if (GetWeaponCount() <= 0) {
            state = FireTimingController.FireState.AT_REST;
            chargeTimer = 0f;
            for (int i = 0; i < weapons.Count; i++) {
                soundPlayer.StopCharging(weapons[i].Origin.gameObject);
                soundPlayer.StopFullyCharged(weapons[i].Origin.gameObject);
            }
        }
        if (state == FireTimingController.FireState.FIRING && firingQueue.Count <= 0) {
            state = FireTimingController.FireState.AT_REST;
        }
        // For example, 4 weapons and 3 charge times give 3. If weapons are lost during spin-up
        // until none remain uncharged, the controller jumps straight to firing with the weapons
        // already charged.
        numChargeable = Mathf.Min(GetWeaponCount(), GetChargeTimes().Length);
        if (state == FireTimingController.FireState.SPINNING_UP && GetWeaponCount() <= numCharged) {
            numCharged = GetWeaponCount();
            StartFiring();
        }
        ComputeTotalChargeTime();
    }
    void ComputeTotalChargeTime() {
        var numSpinCounts = Mathf.Min(numChargeable, GetChargeTimes().Length);
        totalChargeTime = 0.0f;
        for (int i = 0; i < numSpinCounts; i++) {
            totalChargeTime += GetChargeTimes()[i];
        }
    }
    public override void Tick(GameObject machine) {
        // The machine control is looked up lazily from the machine's components, and without one
        // nothing is updated.
        if (GetMachineControl() == null) {
            FindMachineControl(machine);
        }
        if (GetMachineControl() == null) {
            return;
        }
        weapons.Remove(null);
        if (GetWeaponCount() <= 0) {
            return;
        }
        bool hasUnitFired = false;
        // The state machine advances only on ticks where at least one weapon reports ready. The
        // ready flag is then cleared, so FiredThisFrame is true only on the tick MarkFired sets
        // it.
        for (int i = 0; i < GetWeaponCount(); i++) {
            if (weapons[i].IsReady()) {
                hasUnitFired = true;
                break;
            }
        }
        if (!hasUnitFired) {
            return;
        }
        SetReady(false);
        switch (state) {
        case FireTimingController.FireState.AT_REST:
            UpdateAtRest();
            break;
        case FireTimingController.FireState.SPINNING_UP:
            UpdateSpinningUp();
            break;
        case FireTimingController.FireState.FIRING:
            UpdateFiring();
            break;
        case FireTimingController.FireState.RESTING:
            UpdateResting();
            break;
        }
    }
    void UpdateAtRest() {
        // The first time the lobby timer closes, Restart spins up with a zero charge time, so the
        // first weapon completes on the next spin-up tick; later passes use the configured time.
        if (lobbyStartTimer.IsClosed()) {
            if (!hasStarted) {
                Restart();
                hasStarted = true;
            } else {
                StartSpinUp();
            }
        }
    }
    void StartSpinUp() {
        // Needs at least one weapon and one charge time, since index 0 of both is read. The queue
        // receives the first numChargeable weapons in sorted order, and only weapon 0 starts
        // charging.
        state = FireTimingController.FireState.SPINNING_UP;
        numCharged = 0;
        SetFiring(false);
        currentChargeTime = GetChargeTimes()[0];
        for (int i = 0; i < numChargeable; i++) {
            firingQueue.Add(weapons[i]);
        }
        soundPlayer.StartCharging(weapons[0].Origin.gameObject);
        weapons[0].BeginCharging();
    }
    public void Recharge() {
        // Acts only for the local player and only after some queued shots have been spent. The
        // charged count becomes the number still queued, and charging resumes at the next weapon.
        // For example, with numChargeable 3 and one shot left, numCharged is 1, the charge time is
        // rechargeTimes[1] and weapons[1] starts charging. The queue is then rebuilt from the
        // sorted weapon list.
        if (isLocalPlayer) {
            if (state == FireTimingController.FireState.FIRING || state == FireTimingController.FireState.RESTING) {
                if (firingQueue.Count < numChargeable) {
                    _onSentryModeBroken();
                    state = FireTimingController.FireState.SPINNING_UP;
                    numCharged = firingQueue.Count;
                    SetFiring(false);
                    var timeIndex = (numChargeable - numCharged);
                    currentChargeTime = GetRechargeTimes()[timeIndex - 1];
                    firingQueue.Clear();
                    for (int i = 0; i < numChargeable; i++) {
                        firingQueue.Add(weapons[i]);
                    }
                    soundPlayer.StartCharging(weapons[numCharged].Origin.gameObject);
                    weapons[numCharged].BeginCharging();
                }
            }
        }
    }
    void UpdateSpinningUp() {
        chargeTimer += Time.deltaTime;
        // Each completed charge finalises weapon numCharged. It then either starts firing, when
        // all chargeable weapons are ready, or begins charging the next weapon with that slot's
        // own charge time.
        if (chargeTimer >= currentChargeTime && numCharged < weapons.Count) {
            weapons[numCharged].DetachMuzzleFlash();
            weapons[numCharged].BeginCharged();
            soundPlayer.PlayChargeComplete(weapons[numCharged].Origin.gameObject);
            soundPlayer.StopCharging(weapons[numCharged].Origin.gameObject);
            numCharged++;
            chargeTimer = 0f;
            chargeProgress = 0f;
            if (numCharged == numChargeable) {
                StartFiring();
                _onSentryModeFullyCharged();
            } else {
                currentChargeTime = GetChargeTimes()[numCharged];
                weapons[numCharged].BeginCharging();
                soundPlayer.StartCharging(weapons[numCharged].Origin.gameObject);
            }
        }
        // Pitch follows progress against the whole cycle's total time, applied to the weapon now
        // charging, or to the last weapon once all are charged.
        chargeProgress = chargeTimer / currentChargeTime;
        var max = Mathf.Min(numCharged, GetWeaponCount() - 1);
        if (max >= 0) {
            soundPlayer.UpdateChargePitch(chargeTimer / totalChargeTime, weapons[max].Origin.gameObject);
        }
        // Pressing fire during spin-up only plays the shot sound, once per press.
        if (IsFirePressed()) {
            if (!wasFirePressed) {
                soundPlayer.PlayShot();
            }
            wasFirePressed = true;
        } else {
            wasFirePressed = false;
        }
    }
    void StartFiring() {
        state = FireTimingController.FireState.FIRING;
        // Weapons already in FIRING state are not flagged again, but the charging sound of every
        // queued weapon is stopped.
        foreach (var weapon in firingQueue) {
            if (weapon.GetState() != FireTimingController.FireState.FIRING) {
                weapon.DetachMuzzleFlash();
                weapon.BeginCharged();
            }
            soundPlayer.StopCharging(weapon.Origin.gameObject);
        }
    }
    void UpdateFiring() {
        // Fires the queue head only after its cooldown has passed. isFiring blocks a second shot
        // until the button is released or resting clears it, so one press fires one weapon. An
        // empty queue ends the cycle; otherwise the delay before the next shot begins.
        if (MayFire(firingQueue[0])) {
            if (IsFirePressed()) {
                if (!IsFiring()) {
                    var weapon = firingQueue[0];
                    firingQueue.RemoveAt(0);
                    MarkFired(weapon);
                    weapon.DetachMuzzleFlash();
                    SetFiring(true);
                    if (firingQueue.Count <= 0) {
                        StopFiring();
                    } else {
                        StartResting();
                    }
                }
            } else {
                SetFiring(false);
            }
        }
    }
    void StopFiring() {
        state = FireTimingController.FireState.AT_REST;
        numCharged = 0;
        chargeProgress = 0.0f;
    }
    bool IsFirePressed() {
        // Any positive fire1 value counts as pressed.
        return GetMachineControl().fire1 > 0;
    }
    void MarkFired(RailGunWeapon weapon) {
        // FireQueued marks the weapon to shoot, and the ready flag is what FiredThisFrame reports.
        weapon.FireQueued = true;
        SetReady(true);
    }
    void FindMachineControl(GameObject machine) {
        var machineControlWrapper = machine.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour behaviour in machineControlWrapper) {
            if (behaviour is IMachineControl) {
                SetMachineControl(behaviour as IMachineControl);
                break;
            }
        }
    }
    public override bool MayFire(WeaponController weapon) {
        // True once the weapon's cooldown has elapsed since its last shot.
        return Time.time - weapon.GetLastFireTime() >= weapon.weaponStats.Cooldown;
    }
    public RailGunWeapon GetFiringShot() {
        if (firingQueue.Count > 0) {
            return firingQueue[0];
        }
        return null;
    }
    void StartResting() {
        state = FireTimingController.FireState.RESTING;
        // Resting lasts for the static fire delay, which LevelUp may have scaled.
        nextFireTime = Time.time + GetFireDelay();
    }
    void UpdateResting() {
        // Until the delay ends, the firing flag is cleared on each tick, so a held button can fire
        // the next queued weapon once firing resumes.
        if (Time.time >= nextFireTime) {
            nextFireTime = 0f;
            if (firingQueue.Count > 0) {
                StartFiring();
            } else {
                StopFiring();
            }
        } else {
            SetFiring(false);
        }
    }
    public override void Restart() {
        // Forces a fresh spin-up with a zero charge time, so the first weapon counts as charged on
        // the next spin-up tick.
        firingQueue.Clear();
        StartSpinUp();
        currentChargeTime = 0f;
        chargeTimer = 0f;
    }
}
