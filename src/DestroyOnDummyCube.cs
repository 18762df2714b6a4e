/*
 * Carries a single alwaysHide flag and has no behaviour of its own.
 */
using UnityEngine;
using Svelto.IoC;
using Fabric;

public sealed class DestroyOnDummyCube : MonoBehaviour {

    public bool alwaysHide = false;
}
