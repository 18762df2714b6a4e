/*
 * Spawn point record holding an index, a position and a rotation. The setters are private and only
 * the constructor calls them, so the values stay fixed after construction.
 */
using UnityEngine;

internal sealed class SpawnPointData
{
    private int index;

    private Vector3 position;

    private Quaternion rotation;

    public SpawnPointData(int a, Vector3 b, Quaternion c)
    {
        this.SetPosition(b);
        this.SetRotation(c);
        this.SetIndex(a);
    }

    public int GetIndex()
    {
        return index;
    }

    private void SetIndex(int a)
    {
        index = a;
    }

    public Vector3 GetPosition()
    {
        return position;
    }

    private void SetPosition(Vector3 a)
    {
        position = a;
    }

    public Quaternion GetRotation()
    {
        return rotation;
    }

    private void SetRotation(Quaternion a)
    {
        rotation = a;
    }
}
