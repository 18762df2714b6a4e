/*
 * What every cube of one type shares: its type id, category and weapon category, CPU rating and
 * how it scales the robot's CPU capacity, health and the other figures shown in its hint, the
 * faces it can be placed on, selected on and that hide a neighbour's face, and the points where it
 * connects to the cubes around it (one at its own cell, and one more at each further cell it
 * covers).
 */
using System.Collections.Generic;

public class PersistentCubeData
{
    public CubeTypeID cubeType;
    public CubeCategory category;
    public WeaponCategory weaponCategory;
    public uint cpuRating;
    public float cpuModifier = 1f;
    public int health;
    public int shields;
    public float healRate = 1f;
    public float robotRating;
    public float barrierProtection;
    public float resistivity;
    public bool protoniumCube;
    public bool pilotSeat;
    public bool megabot;
    public bool localiseSprite;
    public string description;
    public Dictionary<string, float> displayStats = new Dictionary<string, float>();
    public CubeFaces selectableFaces = new CubeFaces();
    public CubeOccludingFaces occludingFaces = new CubeOccludingFaces();
    public CubePlacementFaces placementFaces = new CubePlacementFaces();
    public List<ConnectionPoint> connectionPoints = new List<ConnectionPoint>();
}
