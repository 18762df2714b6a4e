/// <summary>
/// Computes a weapon's spread each frame from two normalized inaccuracy values, each kept between 0
/// and 1. Initialize must run first, since it fetches the weapon and its accuracy settings through
/// the tracker's BaseWeapon. UpdateAccuracy first raises or decays the repeat-fire value, then the
/// movement value, and sets the spread to the base angle plus each value scaled by its maximum
/// degrees. GetTotalInaccuracy blends the same two values, weighted by their degree limits.
/// </summary>
internal sealed class WeaponAccuracyCalculator {
	private WeaponAccuracyTracker _tracker;
	/// <summary>
	/// These are static and shared by all instances. Left unassigned they stay 0, which makes both
	/// the fire window and the recovery delay empty.
	/// </summary>
	public static float repeatFireRecoveryDelay;
	public static float repeatFireWindow;
	private float _repeatFireInaccuracy;
	private float _movementInaccuracy;
	private bool _isFiring;
	private float _fireStartTime;
	private WeaponController _weapon;
	private WeaponAccuracy _accuracy;
    public WeaponAccuracyCalculator(WeaponAccuracyTracker tracker) {
        _tracker = tracker;
    }
    public bool CanFire() {
        return _weapon.HasShotCooldown();
    }
    public CubeData GetWeaponState() {
        return _weapon.GetAttachment();
    }
    public float GetTotalInaccuracy() {
        // Each value is weighted by its share of the total degrees. With 2 movement and 6
        // repeat-fire degrees, repeat 0.5 and movement 1.0 give 0.5 * 0.75 + 1.0 * 0.25 = 0.625. A
        // total of zero returns 0 and avoids a division by zero.
        float total = _accuracy.MovementInAccuracyDegrees + _accuracy.RepeatFireInAccuracyTotalDegrees;
        if (total <= 0f) {
            return 0f;
        }
        float result = 0f;
        result += _repeatFireInaccuracy * (_accuracy.RepeatFireInAccuracyTotalDegrees / total);
        result += _movementInaccuracy * (_accuracy.MovementInAccuracyDegrees / total);
        return result;
    }
    public bool IsHidden() {
        // A null tracker counts as not hidden. Only the tracker object's own active flag is
        // checked, not its parents.
        return _tracker != null && !_tracker.gameObject.activeSelf;
    }
    public void Initialize() {
        _weapon = _tracker.GetComponent<BaseWeapon>().GetWeapon();
        _accuracy = _weapon.Accuracy;
    }
    public void UpdateAccuracy() {
        UpdateRepeatFireInaccuracy();
        UpdateMovementInaccuracy();
        // For example, base 1, movement 4 degrees at 0.5 and repeat 6 degrees at 0.25 give a
        // spread of 1 + 2 + 1.5 = 4.5 degrees.
        _weapon.SetSpread(_accuracy.BaseInAccuracyDegrees + _movementInaccuracy * _accuracy.MovementInAccuracyDegrees + _repeatFireInaccuracy * _accuracy.RepeatFireInAccuracyTotalDegrees);
    }
    private void UpdateRepeatFireInaccuracy() {
        // Without a controller, the repeat-fire value and the firing state stay as they are.
        if (_weapon.Controller != null) {
            float dur = UnityEngine.Time.time - _weapon.GetLastFireTime();
            // The value grows while firing or within repeatFireWindow seconds of the last shot, at
            // deltaTime over the decay time, so a 2 s decay time takes it from 0 to 1 in 2 s.
            if (_weapon.Controller.IsFiring() || dur < repeatFireWindow) {
                if (_repeatFireInaccuracy < 1f && _accuracy.RepeatFireInAccuracyDecayTime > 0f) {
                    _repeatFireInaccuracy = UnityEngine.Mathf.Clamp01(_repeatFireInaccuracy + UnityEngine.Time.deltaTime / _accuracy.RepeatFireInAccuracyDecayTime);
                }
            } else if (UnityEngine.Time.time - _fireStartTime > repeatFireRecoveryDelay && _repeatFireInaccuracy > 0f && _accuracy.RepeatFireInAccuracyRecoveryTime > 0f) {
                _repeatFireInaccuracy = UnityEngine.Mathf.Clamp01(_repeatFireInaccuracy - UnityEngine.Time.deltaTime / _accuracy.RepeatFireInAccuracyRecoveryTime);
            }
            // Each shot fired this frame adds FireInstantAccuracyDecayDegrees as a fraction of the
            // total, so 1 of 6 degrees adds about 0.167.
            if (_weapon.Controller.FiredThisFrame() && _accuracy.RepeatFireInAccuracyTotalDegrees > 0f) {
                _repeatFireInaccuracy = UnityEngine.Mathf.Clamp01(_repeatFireInaccuracy + _accuracy.FireInstantAccuracyDecayDegrees / _accuracy.RepeatFireInAccuracyTotalDegrees);
            }
            // _fireStartTime records the first frame of each firing run, and the recovery delay
            // above is measured from it.
            if (_weapon.Controller.IsFiring()) {
                if (!_isFiring) {
                    _fireStartTime = UnityEngine.Time.time;
                    _isFiring = true;
                }
            } else {
                _isFiring = false;
            }
        }
    }
    private void UpdateMovementInaccuracy() {
        // Speeds are compared squared against squared thresholds, and the square root is taken
        // only in the middle band.
        float sqrSpeed = _weapon.GetLinearVelocity().sqrMagnitude;
        float increase = 0f;
        bool isIncreasing = false;
        // Above the max threshold the value grows at the full decay rate. A decay time that is not
        // positive turns off growth from speed.
        if (sqrSpeed > _accuracy.MovementMaxThresholdSpeed * _accuracy.MovementMaxThresholdSpeed) {
            if (_accuracy.MovementInAccuracyDecayTime > 0f) {
                increase = UnityEngine.Mathf.Max(increase, UnityEngine.Time.deltaTime / _accuracy.MovementInAccuracyDecayTime);
                isIncreasing = true;
            } else {
                increase = 0f;
                isIncreasing = false;
            }
        } else if (sqrSpeed > _accuracy.MovementMinThresholdSpeed * _accuracy.MovementMinThresholdSpeed && _accuracy.MovementInAccuracyDecayTime > 0f) {
            float speed = _weapon.GetLinearVelocity().magnitude;
            // The speed factor caps growth in the middle band. With min 2, max 10 and speed 6 the
            // factor is 0.5: the value grows until it reaches 0.5, and above that it is left to
            // recover unless rotation raises it.
            float speedFactor = (speed - _accuracy.MovementMinThresholdSpeed) / (_accuracy.MovementMaxThresholdSpeed - _accuracy.MovementMinThresholdSpeed);
            if (_movementInaccuracy < speedFactor) {
                increase = UnityEngine.Mathf.Max(increase, UnityEngine.Time.deltaTime / _accuracy.MovementInAccuracyDecayTime);
                isIncreasing = true;
            } else {
                increase = 0f;
                isIncreasing = false;
            }
        }
        // Rotation can raise the rate further. While IsMoving is true the quick-rotation rate
        // applies; otherwise an angular speed above the slow threshold squared applies the
        // slow-rotation rate. Max keeps whichever rate is largest.
        if (_weapon.IsMoving()) {
            if (_accuracy.QuickRotationInAccuracyDecayTime > 0f) {
                increase = UnityEngine.Mathf.Max(increase, UnityEngine.Time.deltaTime / _accuracy.QuickRotationInAccuracyDecayTime);
                isIncreasing = true;
            }
        } else if (_weapon.GetAngularSpeed() > _accuracy.GunRotationThresholdSlow * _accuracy.GunRotationThresholdSlow && _accuracy.SlowRotationInAccuracyDecayTime > 0f) {
            increase = UnityEngine.Mathf.Max(increase, UnityEngine.Time.deltaTime / _accuracy.SlowRotationInAccuracyDecayTime);
            isIncreasing = true;
        }
        // With nothing increasing, the value recovers at deltaTime over the recovery time, or
        // drops straight to 0 if that time is not positive.
        if (isIncreasing) {
            _movementInaccuracy = UnityEngine.Mathf.Clamp01(_movementInaccuracy + increase);
        } else if (_accuracy.MovementInAccuracyRecoveryTime > 0f) {
            _movementInaccuracy = UnityEngine.Mathf.Clamp01(_movementInaccuracy - UnityEngine.Time.deltaTime / _accuracy.MovementInAccuracyRecoveryTime);
        } else {
            _movementInaccuracy = 0f;
        }
    }
}
