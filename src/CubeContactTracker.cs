/*
 * Keeps a map from cube objects to the objects they touch, and turns a cube's colliders off
 * through CollisionToggler when its first contact is recorded. Listeners on CubeEvents give each
 * added cube's CubeCollisionCheck this tracker and clear the contacts of each removed cube.
 * Neighbours left with no contacts get their colliders back. HasContacts reports whether any entry
 * remains.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class CubeContactTracker : ComponentBase2
{
    public CubeContactTracker() {}

    [Inject]
    internal ChunkStorage CubeEvents
    {
        private get { return _cubeEvents; }
        set { _cubeEvents = value; }
    }

    [Inject]
    internal TimerEngine CollisionToggler
    {
        private get { return _collisionToggler; }
        set { _collisionToggler = value; }
    }

    public void OnDependenciesInjected()
    {
        CubeEvents.AddCubeAddedListener(new Action<Byte3, Cube>((Byte3 key, Cube cube) =>
        {
            GameObject tmpCubeObject = cube.GetGameObject();
            tmpCubeObject.GetComponent<Mothership.CubeCollisionCheck>().SetContactTracker(this);
        }));
        CubeEvents.AddCubeRemovedListener(new Action<Byte3, Cube>((Byte3 key, Cube cube) =>
        {
            GameObject tmpCubeObject = cube.GetGameObject();
            ___removeContacts(tmpCubeObject);
        }));
    }

    /// <summary>
    /// Colliders are disabled only when the cube has no entry yet; later calls just grow its set,
    /// and the HashSet ignores a repeated other.
    /// </summary>
    public void AddContact(GameObject cube, GameObject other)
    {
        if (!_contacts.ContainsKey(cube))
        {
            HashSet<GameObject> tmpContacts = new HashSet<GameObject>();
            tmpContacts.Add(other);
            CollisionToggler.SetCollidersEnabled(cube, false);
            _contacts.Add(cube, tmpContacts);
        }
        else
        {
            HashSet<GameObject> tmpContacts = _contacts[cube];
            tmpContacts.Add(other);
        }
    }

    /// <summary>
    /// The cube's entry is dropped before its neighbours are visited. If A's set is {B} and B's set
    /// is {A}, removing A empties B's set, so B's colliders are re-enabled and B's entry is
    /// removed; A's own colliders are not touched.
    /// </summary>
    void ___removeContacts(GameObject cube)
    {
        if (_contacts.ContainsKey(cube))
        {
            HashSet<GameObject> tmpContacts = _contacts[cube];
            _contacts.Remove(cube);
            foreach (GameObject other in tmpContacts)
            {
                HashSet<GameObject> tmpOtherContacts = _contacts[other];
                tmpOtherContacts.Remove(cube);
                if (tmpOtherContacts.Count == 0)
                {
                    CollisionToggler.SetCollidersEnabled(other, true);
                    _contacts.Remove(other);
                }
            }
        }
    }

    public bool HasContacts()
    {
        return _contacts.Count > 0;
    }

    ChunkStorage _cubeEvents;
    TimerEngine _collisionToggler;
    /// <summary>
    /// Each stored set is non-empty, because entries start with one object and are deleted once
    /// they are emptied.
    /// </summary>
    Dictionary<GameObject, HashSet<GameObject>> _contacts = new Dictionary<GameObject, HashSet<GameObject>>();
}
