/*
 * Six serializable flags, one for each face of a cube.
 */
using UnityEngine;

[System.Serializable]
public class CubeFaces{
  public bool up, down, left, right, back, front;	
}
