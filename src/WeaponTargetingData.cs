/// <summary>
/// Per-weapon data bag for targeting and firing, with no logic; the read-only properties are second
/// names for fields, so both names see the same value.
/// </summary>
internal sealed class WeaponTargetingData
{
    public MachineModel machineModel;
    public Svelto.DataStructures.FasterList<CubeData> candidateTargets;
    public Svelto.DataStructures.FasterList<UnityEngine.Transform> muzzleTransforms;
    public System.Collections.Generic.List<BodyPart> bodyParts;
    public WeaponRaycast raycaster;
    public UnityEngine.GameObject weaponObject;
    public System.Collections.Generic.List<MachineInputWrapperRemoteClient> remoteInputs;
    public System.Collections.Generic.Dictionary<uint, WeaponStats> remoteStates;
    public ColliderPoolManager aimController;
    public ChunkStorage targetSelector;
    public ControllerBase ammoSource;
    public UnityEngine.Transform aimPivot;
    /// <summary>
    /// Defaults to an empty delegate so it can be invoked without a null check.
    /// </summary>
    public System.Action<bool, bool> stateChanged = delegate { };
    public bool isFiring;
    public UnityEngine.Renderer[] renderers;
    /// <summary>
    /// Created with the object, so it is not null unless reassigned.
    /// </summary>
    public MachineSetupData hitHistory = new MachineSetupData();
    /// <summary>
    /// Defaults to -1, which the id property returns until another value is set.
    /// </summary>
    public int lockedIndex = -1;

    public int id
    {
        get { return lockedIndex; }
    }

    public Svelto.DataStructures.FasterList<CubeData> cubes
    {
        get { return candidateTargets; }
    }

    public System.Collections.Generic.List<BodyPart> playerKartSetupRef
    {
        get { return bodyParts; }
    }

    public UnityEngine.Renderer[] playerRenderers
    {
        get { return renderers; }
    }

    public MachineSetupData playerSpawnZoneRef
    {
        get { return hitHistory; }
    }
}
