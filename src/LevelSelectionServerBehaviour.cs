/*
 * Holds the level root objects that LevelSelectionServer searches by name.
 */
using UnityEngine;

public class LevelSelectionServerBehaviour : MonoBehaviour
{
    public GameObject[] levelRoots;
}
