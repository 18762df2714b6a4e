/*
 * A bounding-volume tree over the cubes of a machine, from which its colliders are made. A leaf
 * holds the box of one cube; a node holds either leaves or two child nodes, and its box encloses
 * those of the leaves and children it holds that are shown. A node is active while its box holds
 * anything. Build splits a set of leaves along the longest side of their box until each node
 * holds one leaf.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class BoundsLeaf
{
    readonly Bounds bounds;
    BoundsNode parent;

    public BoundsLeaf(Bounds bounds)
    {
        this.bounds = bounds;
    }

    public Bounds GetBounds()
    {
        return bounds;
    }

    public BoundsNode GetParent()
    {
        return parent;
    }

    internal void SetParent(BoundsNode node)
    {
        parent = node;
    }
}

internal sealed class BoundsNode
{
    readonly BoundsNode parent;
    BoundsNode left;
    BoundsNode right;
    readonly List<BoundsLeaf> leaves = new List<BoundsLeaf>();
    Bounds bounds;
    bool active;

    BoundsNode(BoundsNode parent)
    {
        this.parent = parent;
    }

    public static BoundsNode Build(List<BoundsLeaf> leaves)
    {
        return Build(leaves, null);
    }

    static BoundsNode Build(List<BoundsLeaf> leaves, BoundsNode parent)
    {
        BoundsNode node = new BoundsNode(parent);
        if (leaves.Count <= 1)
        {
            for (int i = 0; i < leaves.Count; i++)
            {
                node.AddLeaf(leaves[i]);
            }
        }
        else
        {
            Bounds all = leaves[0].GetBounds();
            for (int i = 1; i < leaves.Count; i++)
            {
                all.Encapsulate(leaves[i].GetBounds());
            }
            int axis = all.size.x >= all.size.y && all.size.x >= all.size.z ? 0 : (all.size.y >= all.size.z ? 1 : 2);
            List<BoundsLeaf> sorted = new List<BoundsLeaf>(leaves);
            sorted.Sort((a, b) => a.GetBounds().center[axis].CompareTo(b.GetBounds().center[axis]));
            int half = sorted.Count / 2;
            node.left = Build(sorted.GetRange(0, half), node);
            node.right = Build(sorted.GetRange(half, sorted.Count - half), node);
        }
        node.RecalculateBounds();
        return node;
    }

    public BoundsNode GetParent()
    {
        return parent;
    }

    public BoundsNode GetLeft()
    {
        return left;
    }

    public BoundsNode GetRight()
    {
        return right;
    }

    public bool IsLeaf()
    {
        return left == null && right == null;
    }

    public bool IsActive()
    {
        return active;
    }

    public Bounds GetBounds()
    {
        return bounds;
    }

    public float GetSize()
    {
        return Mathf.Max(bounds.size.x, Mathf.Max(bounds.size.y, bounds.size.z));
    }

    public BoundsNode AddLeaf(BoundsLeaf leaf)
    {
        if (!leaves.Contains(leaf))
        {
            leaves.Add(leaf);
        }
        leaf.SetParent(this);
        return this;
    }

    public void RemoveLeaf(BoundsLeaf leaf)
    {
        leaves.Remove(leaf);
    }

    public void RecalculateBounds()
    {
        active = false;
        for (int i = 0; i < leaves.Count; i++)
        {
            Include(leaves[i].GetBounds());
        }
        if (left != null && left.IsActive())
        {
            Include(left.GetBounds());
        }
        if (right != null && right.IsActive())
        {
            Include(right.GetBounds());
        }
    }

    void Include(Bounds box)
    {
        if (active)
        {
            bounds.Encapsulate(box);
        }
        else
        {
            bounds = box;
            active = true;
        }
    }
}
