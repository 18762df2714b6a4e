/*
 * When displayConnectedCubes is on, it finds the grid cube at this object's position every frame
 * and draws debug lines. Magenta lines go to the centres of directly connected cubes. Green lines
 * show each connection point's offset and direction, rotated by the cube's orientation. Lines use
 * zero duration and no depth test, so they last one frame and draw over geometry.
 */
using System.Collections.Generic;

using Svelto.DataStructures;
using Svelto.IoC;

using UnityEngine;

public sealed class DebugTestConnectionPoints : MonoBehaviour
{
  public bool displayConnectedCubes;

  private Transform ourTransform;

  [Inject]
  internal ChunkStorage GridService { private get; set; }

  private void Awake()
  {
    this.ourTransform = base.transform;
  }

  private void Update()
  {
    if (this.displayConnectedCubes)
    {
      Vector3 current = this.ourTransform.position;
      TargetType targetType;
      // The local player always maps to Player; other objects derive the target type from their
      // layer.
      if (AppFlags.isLocalPlayer)
      {
        targetType = TargetType.Player;
      }
      else
      {
        targetType = TargetTypeUtility.FromLayer(this.ourTransform.gameObject.layer);
      }
      // Converts the world position to a voxel coordinate to find the cube in the grid.
      Int3 position = VoxelMath.ToVoxelCoordinate(current, targetType);
      Cube cube = this.GridService.GetCube(position);
      Quaternion quaternion = CubeInfo.IntToFloat(cube.GetCubeData().Orientation);
      FasterList<CubeConnection> directConnections = cube.GetCubeData().GetConnectionPointsStructure().GetDirectConnections();
      for (int i = 0; i < directConnections.Count; i++)
      {
        CubeConnection directConnection = directConnections[i];
        Vector3 a = VoxelMath.ToWorldScale(directConnection.GetConnectedCubeData().Position, TargetType.Player);
        // Adds half a cube so the line ends at the connected cube's centre instead of its corner.
        a += VoxelMath.ToWorldScale(Vector3.one * 0.5f, TargetType.Player);
        Debug.DrawLine(current, a, Color.magenta, 0f, false);
      }
      List<ConnectionPoint> connectionPoints = cube.GetCubeData().GetConnectionPointsStructure().GetConnectionPoints();
      for (int j = 0; j < connectionPoints.Count; j++)
      {
        ConnectionPoint connectionPoint = connectionPoints[j];
        // Offset and direction are rotated by the cube orientation before scaling; the first line
        // marks the point, the second extends from it along the direction.
        Vector3 b = VoxelMath.ToWorldScale(quaternion * connectionPoint.offset, TargetType.Player);
        Vector3 vector = VoxelMath.ToWorldScale(quaternion * connectionPoint.direction, TargetType.Player);
        Debug.DrawLine(current, current + b, Color.green, 0f, false);
        Debug.DrawLine(current + b, current + b + vector, Color.green, 0f, false);
      }
    }
  }
}
