/*
 * Drives a radar part that finds opposing machines within range, reports contacts, turns its dish
 * toward the nearest visible one and lights distance indicators. Update runs the scan, the dish
 * and the indicators in that order, but the scan runs only once per 32 frames and the indicators
 * refresh on the frame just before each scan, so both work from closestPlayer as the last scan
 * left it. Contacts live in playersInRange, and AddOrRemovePlayer raises gained or lost events
 * only when membership changes. Start resolves the owner ids and then registers through OnEnable;
 * OnDisable drops every contact and unregisters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Svelto.IoC;

public sealed class CubeEnemyRadar : MonoBehaviour, ILevelUpReceiver
   {

	public Transform horizTrans;
	public Transform vertTrans;
    public GameObject[] indicators;

    public float rotationSpeed = 1f;
    public float minDishAngle = 300f;
    public float maxDishAngle = 345f;
    
    /// <summary>
    /// Machine ids currently reported as in range; GetPlayersInRangeList hands out this same set.
    /// </summary>
    private HashSet<int> playersInRange = new HashSet<int>();
    private Rigidbody closestPlayer;
    /// <summary>
    /// Frame counter for the scan, seeded from idCounter so radars started one after another begin
    /// at different phases.
    /// </summary>
    private int counter;
    /// <summary>
    /// Shared by all radars and incremented once per Start.
    /// </summary>
    private static int idCounter;
    private bool isOwnedByAI;
    /// <summary>
    /// False until Start finishes setup, so the OnEnable Unity calls before Start registers
    /// nothing.
    /// </summary>
    private bool isRDundef;
    /// <summary>
    /// Set from range in Start and rescaled by LevelUp.
    /// </summary>
    private float currentRange;
    private float power;

    public float range            = 50.0f;
    public float antiJammerPower  = 3.0f;
    
    public int ownerMachineId { get; private set; }

    public int ownerPlayerId { get; private set; }
    
    public float GetRange()
    {
        return currentRange;
    }

    public float GetPower()
    {
        return power;
    }
    
    public void LevelUp(OverclockerLevelData data)
    {
        // Scales from the base fields, so repeated calls do not compound. Example: range 50 with
        // radarRange 1.5 gives 75; antiJammerPower 3 with radarPower 2 gives 6.
        currentRange = this.range * data.radarRange;
        power = this.antiJammerPower * data.radarPower;
    }

    #region Injected things

    [Inject]
    internal TargetObjectProvider TargetIdResolver { private get; set; }

    [Inject]
    internal BodyLookup TargetBodyLocator { private get; set; }

    [Inject]
    internal TargetAssignments Allegiance { private get; set; }

    [Inject]
    internal TargetIndexTable TargetIndexer { private get; set; }

    [Inject]
    internal ITargetRegistry TargetRegistry { private get; set; }

    [Inject]
    internal EnemyRadarNotifier RadarSubscriptions { private get; set; }

    [Inject]
    internal EventBus LevelRegistry { private get; set; }

    [Inject]
    internal JammerVisibilityController JammerStatus { private get; set; }

    [Inject]
    internal ButtonService MachineEventBus { private get; set; }

    #endregion

    void ResetRadar(int id)
    {
        ownerMachineId = id;
    }

    void ResetPlayer(int id)
    {
        ownerPlayerId = id;
    }

    /// <summary>
    /// A destroyed machine is dropped through the usual lost-contact path.
    /// </summary>
    private void OnMachineDestroyed(int id)
    {
        AddOrRemovePlayer(false, id);
    }

    void Start()
    {
        // The first radar counts up from 0, later ones start nearer the threshold, and any started
        // past 30 scans on its first Update.
        counter = idCounter;
        idCounter++;

        currentRange = this.range;
        power = this.antiJammerPower;

        foreach (GameObject obj in indicators)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }

        GameObject rootObjOfRadar = GameObjectUtility.GetRootObject(this.transform);
        // The owner machine id comes from the root object; the player id is then looked up from
        // that machine id.
        ResetRadar(TargetIdResolver.GetInstanceId(TargetType.Player, rootObjOfRadar));

        ResetPlayer(TargetIndexer.Get(TargetType.Player, ownerMachineId));
        // doTeamsMatch compares each other machine's slot test against this flag.
        isOwnedByAI = Allegiance.IsSameSlotAsPlayer(TargetType.Player, ownerPlayerId);
        // Set before the direct OnEnable call so registration happens only now that setup is
        // complete.
        isRDundef = true;
        OnEnable();
        // Starts the sound event that UpdateRadar stops when a target is acquired and plays again
        // when it is lost.
        Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85313897), Fabric.EventAction.PlaySound, null, this.gameObject);
    }

    private void UpdateRadar()
    {
        // After a scan counter returns to 0, so 31 more increments pass before the next one.
        if (counter > 30)
        {
            Rigidbody candidate = null;

            float closestDistance = float.PositiveInfinity;

            IList<int> allPlayers = TargetRegistry.GetAllMachines(TargetType.Player);

            // Find closestPlayer
            Rigidbody oldClosestPlayer = closestPlayer;
            closestPlayer = null;

            foreach (int i in allPlayers)
            {
                if (doTeamsMatch(i) == true)
                {
                    int plyrID = TargetIndexer.GetExtra(TargetType.Player, i);
                    candidate = TargetBodyLocator.Find(TargetType.Player, plyrID);

                    if (candidate != null)
                    {
                        Vector3 v = candidate.transform.position;
                        // Flattening the target to the dish's height measures range horizontally,
                        // and squared distances skip a square root. Example: range 50 compares
                        // against 2500, so a target 40 away (1600) is in range.
                        v.y = vertTrans.position.y;

                        float distance = (vertTrans.position - v).sqrMagnitude;


                        // Add or remove this player from the players in range.
                        bool inRange = distance < currentRange * currentRange;
                        // Every machine passing the team test is checked each scan, so contacts
                        // that left range are dropped here too.
                        AddOrRemovePlayer(inRange, i);

                        // The closest visible player in range will be chosen.
                        if (inRange == true && distance < closestDistance && JammerStatus.IsTargetHidden(plyrID) == false)
                        {
                            // Reached only for in-range targets the jammer status does not hide;
                            // hidden ones stay contacts but are never chosen.
                            closestDistance = distance;

                            closestPlayer = candidate;
                        }
                    }
                }
            }

            // If the target changed
            if (oldClosestPlayer != closestPlayer && Allegiance.IsPlayerSlot(ownerMachineId))
            {
                // Sounds change only when the chosen target differs and Allegiance reports the
                // owner machine id as a player slot.
                if (closestPlayer == null)
                {
                    Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85313796), Fabric.EventAction.PlaySound, null, this.gameObject);
                    Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85313897), Fabric.EventAction.PlaySound, null, this.gameObject);
                }
                else
                {
                    Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85314015), Fabric.EventAction.PlaySound, null, this.gameObject);
                    Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85313897), Fabric.EventAction.StopSound, null, this.gameObject);
                }
            }

            counter = 0;
        }
        else
        {
            counter++;
        }
    }

    // This method checks that we are on different teams.
    // Either (isOwnedByAI == true && otherAI == false)               ||
    //        (isOwnedByAI == false && otherAI == true)
    private bool doTeamsMatch(int otherMachineId)
    {
        // True when the other machine's slot test differs from isOwnedByAI.
        return Allegiance.IsSameSlotAsPlayer(TargetType.Player, otherMachineId) != isOwnedByAI;
    }

    private void AddOrRemovePlayer(bool add, int id)
    {
        if (add)
        {
            // Events fire only when membership changes, so repeated scans with the same result
            // stay silent.
            if (!playersInRange.Contains(id))
            {
                RadarSubscriptions.RaiseContactGained(id, this);
                playersInRange.Add(id);
            }
        }
        else
        {
            if (playersInRange.Contains(id))
            {
                RadarSubscriptions.RaiseContactLost(id, this);
                playersInRange.Remove(id);
            }
        }
    }

    /// <summary>
    /// Returns the live set, so callers see the changes later scans make.
    /// </summary>
    public HashSet<int> GetPlayersInRangeList()
    {
        return playersInRange;
    }

    private void UpdateDish()
    {
        if (closestPlayer != null)
        {
            // Find local player vector from the center of the radar.
            Vector3 localPlayerVect = closestPlayer.worldCenterOfMass - vertTrans.position;

            // Project onto the horizontal plane
            float scale = Vector3.Dot(localPlayerVect, horizTrans.forward);
            // Removing the forward component projects the target vector into the plane this joint
            // turns in.
            Vector3 projLocalPlayerVect = localPlayerVect - (horizTrans.forward * scale);
            projLocalPlayerVect.Normalize();

            // Calculate the horizontal angle between the local player vector projected onto the horizontal plane and the transform up vector.
            float theta = Vector3.Angle(projLocalPlayerVect, horizTrans.up);

            // Calculate which way is the shortest direction to turn based on dot product
            float signDirHor = -1 * Mathf.Sign(Vector3.Dot(projLocalPlayerVect, horizTrans.right));
            
            // Only turn at a fixed rotationSpeed.
            if (theta > rotationSpeed * Time.deltaTime)
            {
                // Caps each frame's turn. Example: rotationSpeed 1 and a 0.02 s frame allow at
                // most 0.02 degrees, however large the remaining angle.
                theta = rotationSpeed * Time.deltaTime;
            }
            
            // Perform horizontal dish rotation now.
            horizTrans.Rotate(new Vector3(0, 0, theta * signDirHor), Space.Self);

            // Repeat the same process as above on the vertical plane.
            scale = Vector3.Dot(localPlayerVect, vertTrans.forward);
            // Same projection, this time for the vertical joint.
            Vector3 projLocalPlayerVect2 = localPlayerVect - (vertTrans.forward * scale);
            projLocalPlayerVect2.Normalize();

            theta = Vector3.Angle(projLocalPlayerVect2, vertTrans.up);
            float signDirVert = -1 * Mathf.Sign(Vector3.Dot(projLocalPlayerVect2, vertTrans.right));

            // With the defaults, a resulting z angle strictly between 300 and 345 blocks the turn.
            // Example: z at 350 stepping by -6 would reach 344, so the dish holds still that
            // frame.
            if (theta > rotationSpeed * Time.deltaTime)
            {
                theta = rotationSpeed * Time.deltaTime;
            }

            // If the dish would end up between the min angle and the max angle
            if (theta * signDirVert + vertTrans.localEulerAngles.z > minDishAngle &&
                theta * signDirVert + vertTrans.localEulerAngles.z < maxDishAngle)
            {
                // Do not update the dish rotation
                return;
            }
            
            // Otherwise, rotate the dish
            vertTrans.Rotate(new Vector3(0, 0, theta * signDirVert), Space.Self);
        }
        else
        {
            // With no target the horizontal joint spins steadily at rotationSpeed degrees per
            // second.
            horizTrans.Rotate(new Vector3(0, 0, rotationSpeed * Time.deltaTime));
        }
    }

    private void UpdateIndicators()
    {
        // We add tha game objects in a reverse order so the closer ones (i.e. at the end of the array) are enabled first.
        if (counter > 30)
        {
            if (closestPlayer != null)
            {
                int i;
                // Uses the full 3D distance to the centre of mass, unlike the flattened distance
                // the scan uses for range.
                float dist = Vector3.Distance(closestPlayer.worldCenterOfMass, vertTrans.position);

                // Example: range 50 with five indicators gives thresholds 50, 40, 30, 20 and 10; a
                // target 25 away lights indicators 0, 1 and 2 and turns off the rest.
                float equalDif = currentRange / indicators.Length; // Used to equally spread indicators inside the radar's range.
                for (i = 0; i < indicators.Length; i++)
                {
                    // Indicators further along the array need the target to be closer.
                    if (dist < currentRange - i * equalDif) 
                    {
                        if (indicators[i] != null)
                        {
                            indicators[i].SetActive(true);
                        }
                    }
                    else
                    {
                        if (indicators[i] != null)
                        {
                            indicators[i].SetActive(false);
                        }
                    }
                }
            }
            else
            {
                foreach (GameObject g in indicators)
                {
                    if (g != null)
                    {
                        g.SetActive(false);
                    }
                }
            }
        }
    }
    
    void Update()
    {
        UpdateRadar();
        UpdateDish();
        UpdateIndicators();
    }

    void OnDisable()
    {
        // Only after Start: raises a lost event for every contact, clears the set, reports state
        // and stops listening for destroyed machines.
        if (isRDundef)
        {
            foreach (int i in playersInRange)
            {
                RadarSubscriptions.RaiseContactLost(i, this);
            }
            playersInRange.Clear();
            RadarSubscriptions.RaiseState(ownerMachineId, this.isOwnedByAI, this);
            MachineEventBus.RemoveMachineDestroyedListener(new Action<int>(OnMachineDestroyed));
        }
    }

    void OnEnable()
    {
        if (isRDundef)
        {
            // Announces the radar and subscribes to machine destruction; Start calls this directly
            // once setup is done.
            RadarSubscriptions.RaiseFound(ownerMachineId, this);
            MachineEventBus.AddMachineDestroyedListener(new Action<int>(OnMachineDestroyed));
        }
    }
}
