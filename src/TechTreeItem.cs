/*
 * One item of the tech tree: the cube type (or special item) it unlocks, its cell on the tree's
 * hex grid, the items linked to it (the ones it leads from), how many items it locks, the tier
 * and player level it needs, the level-up it comes with and what it unlocks.
 */
using System.Collections.Generic;

internal sealed class TechTreeItem
{
    public CubeTypeID cubeType;
    public Int3 hexCoordinate;
    public List<TechTreeItem> linkedItems = new List<TechTreeItem>();
    public int locksCount;
    public uint tier;
    public uint playerLevel;
    public uint levelUpLevel;
    public uint unlocks;

    public CubeTypeID cubeID
    {
        get { return cubeType; }
    }
}
