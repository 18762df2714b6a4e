/*
 * Decides whether an AI machine should fire at its player target. The target is taken from the
 * combat assignments the first time a player slot exists and is kept afterwards. A target within
 * sight range is accepted when it lies inside the sight cone and, when settings require it, has a
 * clear line of sight. A detection notice can make this call accept the target without those
 * checks. Once firing is accepted it stays on while the target remains in range.
 */
using UnityEngine;

internal sealed class TargetTracker
{
    /// <summary>
    /// The constructor overwrites this value with the cosine of the sight half-angle.
    /// </summary>
    float _cosmaxdegree = (Mathf.PI);
    MachineSettings nj_agent;

    UnityEngine.Transform _transform;
    UnityEngine.Transform _target;

    TargetTransformRegistry _targetManager;

    TargetAssignments s_HeadingCombat;

    TargetIndexTable _targetIndexTable;

    ControllerBase l_FireTiming;

    int _layersNoRam;

    Vector3 _targetPos;

    bool _should_fire;

    public TargetTracker(UnityEngine.Transform tranfrom, TargetTransformRegistry targetManager, TargetAssignments headingCombat, TargetIndexTable targetIndexTable, MachineSettings _nj_agent)
    {
        _transform = tranfrom;
        _targetManager = targetManager;
        s_HeadingCombat = headingCombat;
        _targetIndexTable = targetIndexTable;
        nj_agent = _nj_agent;

        //init params used in IsTargetInSight()
        _cosmaxdegree = Mathf.Cos(nj_agent.sightHalfAngle * 0.017453292f);

        Simulation.FireTimingMonoBehaviour fireTiming = tranfrom.GetComponent<Simulation.FireTimingMonoBehaviour>();
        if (fireTiming != null)
        {
            l_FireTiming = fireTiming.FireTiming;
        }

        // The ray stops at CollisionMask02 colliders or at LayerIndex02. A target counts as seen
        // only when the first collider hit is on LayerIndex02.
        _layersNoRam = Layers.CollisionMask02 | (1 << Layers.LayerIndex02);
    }

    public Vector3 GetTargetPosition()
    {
        return _targetPos;
    }

    void SetTargetPosition(Vector3 pos)
    {
        _targetPos = pos;
    }


    public void NotifyDetected()
    {
        // Only the next IsTargetInSight call uses this flag, to skip the angle and line-of-sight
        // checks.
        forceShouldFire = true;
    }

    bool forceShouldFire = false;

    public bool IsTargetInSight()
    {
        //if no target, we want to acquire one
        if (_target == null)
        {
            // Once a target is set it is not looked up again, even if the assignment changes
            // later.
            if (s_HeadingCombat.HasPlayerSlot())
            {
                int targetID = _targetIndexTable.GetExtra(TargetType.Player, s_HeadingCombat.GetPlayerSlot());
                _target = _targetManager.Get(TargetType.Player, targetID);
            }
            else
            {
                return false;
            }
        }

        if (l_FireTiming == null)
        {
            // A machine without a fire timing component never fires, even with a target.
            return false;
        }
        SetTargetPosition(_target.position);
        float distance = (GetTargetPosition() - _transform.position).sqrMagnitude;
        // Squared distances avoid a square root, so a sight range of 100 is compared against
        // 10000.
        if (distance < nj_agent.sightRange * nj_agent.sightRange)
        {
            // While already firing, the angle and ray checks are skipped and firing continues
            // until the target leaves range.
            if (_should_fire == false)
            {
                if (forceShouldFire)
                {
                    _should_fire = true;
                }
                else
                {
                    Vector3 directionOfFire = (GetTargetPosition() - _transform.position).normalized;
                    float dot = Vector3.Dot(directionOfFire, _transform.forward);

                    if (dot > _cosmaxdegree)
                    {
						if (nj_agent.needsLineOfSight == false) {
	                        _should_fire = true;
	                    }
	                    else {
		                    _should_fire = false;
		                    RaycastHit hit;
		                    // A ray that hits nothing within range leaves firing off.
		                    if(Physics.Raycast(_transform.position, directionOfFire, out hit, nj_agent.sightRange, _layersNoRam)) {
			                    _should_fire = hit.collider.gameObject.layer == Layers.LayerIndex02;
		                    }
	                    }
                    }
                }
            }
        }
        else
        {
            // Leaving range always stops firing, and a later shot must pass the checks again.
            _should_fire = false;
        }

        // The force flag is cleared on every call, so a notice that arrives while the target is
        // out of range is lost.
        forceShouldFire = false;

        return _should_fire;
    }
}
