/*
 * Turns the cubes of a saved model into live cubes in a grid. The editor primes it with the
 * model's grid (SetGrid) and hands it each cube object it builds (AddCube); a battle has it build
 * every cube of a model itself (BuildCubes), from one template object a type, join neighbouring
 * cubes in the connection graph, hang that graph from the pilot seat and put the cubes' boxes in
 * a bounding-volume tree for their colliders. The cube objects are copied through the context's
 * object factory, so that their scripts are injected. Each cube gets its type's data from the
 * catalog and its power from the cube rules, and a weapon cube its type's cooldown from the
 * server's cube list.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class CubeFactoryContext
{
    readonly ISimulationCubeFactory factory;
    readonly ICubeCatalog catalog;
    readonly CubePowerTable rules;
    readonly Dictionary<CubeTypeID, GameObject> templates;
    readonly Svelto.Factories.IGameObjectFactory objects;

    ChunkStorage storage;

    public CubeFactoryContext(ICubeCatalog catalog, CubePowerTable rules)
    {
        this.catalog = catalog;
        this.rules = rules;
    }

    public CubeFactoryContext(ISimulationCubeFactory factory, ICubeCatalog catalog, CubePowerTable rules, Dictionary<CubeTypeID, GameObject> templates, Svelto.Factories.IGameObjectFactory objects)
    {
        this.objects = objects;
        this.factory = factory;
        this.catalog = catalog;
        this.rules = rules;
        this.templates = templates;
    }

    public void SetGrid(TrackedItemCollection model, ChunkStorage storage)
    {
        this.storage = storage;
    }

    public CubeData AddCube(CubeInfo cube, GameObject cubeObject)
    {
        return AddCube(cube, cubeObject, storage);
    }

    CubeData AddCube(CubeInfo cube, GameObject cubeObject, ChunkStorage grid)
    {
        CubeTypeID type = new CubeTypeID(cube.typeId);
        CubeConnection connection = new CubeConnection();
        CubeData data = new CubeData(cubeObject.GetComponent<CubeInstance>(), connection, catalog.CubeTypeDataOf(type).cubeData, cube.gridLocation, cube.rotationIndex);
        connection.InitializeCubeLogic(data);
        data.power = data.maxPower = rules.PowerOf(type);
        grid.SetCube(cube.gridLocation, data, cubeObject);
        return data;
    }

    public CubeGraphWalker BuildCubes(TrackedItemCollection cubes, ChunkStorage grid, ref bool isFiring, TargetType targetType)
    {
        CubeGraphWalker graph = new CubeGraphWalker();
        List<CubeData> built = new List<CubeData>();
        foreach (CubeInfo cube in cubes.GetItems())
        {
            CubeTypeID type = new CubeTypeID(cube.typeId);
            if (!catalog.IsCubeValid(type))
            {
                continue;
            }
            GameObject template;
            if (!templates.TryGetValue(type, out template))
            {
                template = factory.BuildCube(type);
                template.SetActive(false);
                templates[type] = template;
            }
            GameObject cubeObject = objects.Build(template);
            cubeObject.transform.position = VoxelMath.ToWorldPosition(cube.gridLocation, targetType);
            cubeObject.transform.rotation = CubeInfo.GetRotation(cube.rotationIndex);
            cubeObject.SetActive(true);
            BaseWeapon weapon = cubeObject.GetComponent<BaseWeapon>();
            CubeTypeStats stats;
            if (weapon != null && SessionState2.CachedCubeList.TryGetValue(type, out stats))
            {
                weapon.WeaponStats.Cooldown = stats.GetCooldownMs() / 1000f;
            }
            CubeData data = AddCube(cube, cubeObject, grid);
            built.Add(data);
            isFiring |= rules.IsWeapon(type);
            if (rules.IsRootCube(type))
            {
                graph.root = data.GetConnection();
            }
        }
        for (int i = 0; i < built.Count; i++)
        {
            for (int face = 0; face <= (int)CubeFace.Left; face++)
            {
                Cube neighbour = grid.GetCube(new Int3(built[i].gridPosition) + BoundsUtility.GetFaceOffset((CubeFace)face));
                if (neighbour != null && neighbour.GetData() != built[i] && !built[i].GetConnection().GetNeighbours().Contains(neighbour.GetData().GetConnection()))
                {
                    CubeGraphWalker.LinkNodes(built[i].GetConnection(), neighbour.GetData().GetConnection());
                }
            }
        }
        Dictionary<int, BoundsLeaf> leaves = new Dictionary<int, BoundsLeaf>();
        float cubeSize = TargetRadiiTable.RadiiByTarget[targetType].unitSizeInVector3Space;
        for (int i = 0; i < built.Count; i++)
        {
            leaves[built[i].gridLocation.GetHashCode()] = new BoundsLeaf(new Bounds(VoxelMath.ToWorldPosition(built[i].gridLocation, targetType), Vector3.one * cubeSize));
        }
        graph.model = new ColliderPoolManager(BoundsNode.Build(new List<BoundsLeaf>(leaves.Values)), leaves);
        if (graph.root == null && built.Count > 0)
        {
            graph.root = built[0].GetConnection();
        }
        if (graph.root != null)
        {
            SetParents(graph.root);
        }
        return graph;
    }

    static void SetParents(CubeConnection root)
    {
        HashSet<CubeConnection> reached = new HashSet<CubeConnection>();
        Queue<CubeConnection> pending = new Queue<CubeConnection>();
        reached.Add(root);
        pending.Enqueue(root);
        while (pending.Count > 0)
        {
            CubeConnection node = pending.Dequeue();
            for (int i = 0; i < node.GetNeighbours().Count; i++)
            {
                CubeConnection neighbour = node.GetNeighbours()[i];
                if (reached.Add(neighbour))
                {
                    neighbour.SetParent(node);
                    pending.Enqueue(neighbour);
                }
            }
        }
    }
}
