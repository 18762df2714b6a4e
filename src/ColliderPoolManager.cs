/*
 * Keeps a bounds tree whose leaves can be switched on and off, and turns that tree into pooled box
 * colliders. ShowNodes and HideNodes find leaves by the hash of each cube's grid location and
 * recompute bounds from the changed node up to the root. BuildColliders recycles the previous
 * colliders, then walks the tree and makes one collider per small enough subtree or leaf.
 */
using System;
using System.Collections.Generic;
using Svelto.DataStructures;
using UnityEngine;

internal sealed class ColliderPoolManager
{
    private Dictionary<int, BoundsLeaf> _leaves;
    private BoundsNode _root;
    private int _layer;
    private FasterList<Transform> _colliders = new FasterList<Transform>();

    public ColliderPoolManager(BoundsNode root, Dictionary<int, BoundsLeaf> leaves)
    {
        _leaves = leaves;
        _root = root;
    }

    /// <summary>
    /// Loaded once when the type initializes and shared by every collider this class builds.
    /// </summary>
    private static PhysicMaterial _physicMaterial = Resources.Load(StringResolver.ResolveString(85246617)) as PhysicMaterial;

    public BoundsNode GetRoot()
    {
        return _root;
    }

    public void ShowNodes(FasterList<CubeData> cubes)
    {
        for (int i = cubes.Count - 1; i >= 0; i--)
        {
            // The leaf dictionary is keyed by this hash, so it must match the key used to fill it.
            // A missing key is logged and that cube is skipped.
            int key = cubes[i].gridLocation.GetHashCode();
            BoundsLeaf leaf = null;
            if (_leaves.TryGetValue(key, out leaf))
            {
                ShowLeaf(leaf);
            }
            else
            {
                Utility.Console.LogError(StringResolver.ResolveString(85246592));
            }
        }
    }

    public void HideNodes(FasterList<CubeData> cubes)
    {
        for (int i = cubes.Count - 1; i >= 0; i--)
        {
            int key = cubes[i].gridLocation.GetHashCode();
            BoundsLeaf leaf = null;
            if (_leaves.TryGetValue(key, out leaf))
            {
                HideLeaf(leaf);
            }
            else
            {
                Utility.Console.LogError(StringResolver.ResolveString(85246592));
            }
        }
    }

    private static void ShowLeaf(BoundsLeaf leaf)
    {
        BoundsNode parent = leaf.GetParent();
        // The recalculation starts at the node AddLeaf returns, which need not be the parent.
        RecalculateUpwards(parent.AddLeaf(leaf));
    }

    private static void HideLeaf(BoundsLeaf leaf)
    {
        BoundsNode parent = leaf.GetParent();
        parent.RemoveLeaf(leaf);
        RecalculateUpwards(parent);
    }

    /// <summary>
    /// Because this is a do-while, node must be non-null. Each ancestor is recalculated in turn
    /// until a node with no parent, so the root bounds include the change.
    /// </summary>
    private static void RecalculateUpwards(BoundsNode node)
    {
        do
        {
            node.RecalculateBounds();
            node = node.GetParent();
        }
        while (node != null);
    }

    private void RecycleColliders(GameObjectPool pool)
    {
        for (int i = _colliders.Count - 1; i >= 0; i--)
        {
            pool.Recycle(_colliders[i].gameObject, 0, true);
        }
        _colliders.Clear();
    }

    public Transform[] BuildColliders(int layer, float maxSize, GameObjectPool pool)
    {
        // Earlier colliders go back to the pool first, so each call replaces the whole set. The
        // returned array is a copy of the list.
        RecycleColliders(pool);
        _layer = layer;
        Traverse(_root, node => AddColliderForNode(node, pool), maxSize);
        return _colliders.ToArray();
    }

    private void AddColliderForNode(BoundsNode node, GameObjectPool pool)
    {
        Vector3 size = node.GetBounds().size;
        float volume = size.x * size.y * size.z;
        // Flat bounds such as size (2, 0, 3) have volume 0 and get no collider.
        if (volume > 0f)
        {
            _colliders.Add(CreateCollider(node.GetBounds(), pool).transform);
        }
    }

    private GameObject CreateCollider(Bounds bounds, GameObjectPool pool)
    {
        BoxCollider boxCollider = null;
        // The callback adds a BoxCollider only when it runs. When it does not run, the pooled
        // object already carries one, which is fetched below.
        GameObject colliderObject = pool.Use(StringResolver.ResolveString(85246634), 0, null, go =>
        {
            boxCollider = go.AddComponent<BoxCollider>();
        });
        colliderObject.layer = _layer;
        if (boxCollider == null)
        {
            boxCollider = colliderObject.GetComponent<BoxCollider>();
        }
        boxCollider.material = _physicMaterial;
        colliderObject.transform.position = bounds.center;
        boxCollider.size = bounds.size;
        return colliderObject;
    }

    /// <summary>
    /// Walks the tree without a stack by following parent links, and uses previous to tell whether
    /// it has come back from the right child. A non-leaf larger than maxSize is only passed
    /// through. A node at or under maxSize, or a leaf, is visited and its children are skipped.
    /// Inactive children are never entered, and the walk ends at a null or inactive parent. Returns
    /// the count of visited nodes.
    /// </summary>
    private int Traverse(BoundsNode node, Action<BoundsNode> visit, float maxSize)
    {
        BoundsNode previous = null;
        bool descending = true;
        int visited = 0;
        while (IsActive(node))
        {
            if (descending && IsActive(node.GetLeft()) && node.GetSize() > maxSize && !node.IsLeaf())
            {
                node = node.GetLeft();
            }
            else if (IsActive(node.GetRight()) && node.GetRight() != previous && node.GetSize() > maxSize && !node.IsLeaf())
            {
                node = node.GetRight();
                descending = true;
            }
            else
            {
                if (node.GetSize() <= maxSize || node.IsLeaf())
                {
                    visited++;
                    visit(node);
                }
                previous = node;
                node = node.GetParent();
                descending = false;
            }
        }
        return visited;
    }

    private bool IsActive(BoundsNode node)
    {
        return node != null && node.IsActive();
    }
}
