/*
 * F12 toggles a shared static flag. While the flag is on, RecordDamage keeps hits on player
 * playerId for six seconds, and OnDrawGizmos draws a blue sphere for each record. Each sphere sits
 * at the hit cube's position, placed in world space by the body looked up from the record's stored
 * id. All state is static, so every instance shares one list.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class DebugDamageDisplay : MonoBehaviour
{
  #region framework
  void Update()
  {
    if (Input.GetKeyUp(KeyCode.F12))
    {
      DebugDamageDisplay.visible = !DebugDamageDisplay.visible;
    }
  }
  #endregion
  public static int playerId;

  private static List<DebugDamageDisplay.DamageRecord> sourcesHit = new List<DebugDamageDisplay.DamageRecord>();

  private static bool visible;

  internal ITargetRegistry playerStateChecker;

  internal BodyLookup rigidbodyLocator;

  internal TargetIndexTable targetIdResolver;


  internal static void RecordDamage(CubeData damage, int damager, int receiver)
  {
    // Hits are recorded only while the display is on and the receiver matches playerId; each
    // record expires six seconds after the current time.
    if (DebugDamageDisplay.visible && receiver == playerId)
    {
      DebugDamageDisplay.sourcesHit.Add(new DebugDamageDisplay.DamageRecord(damage, Time.time + 6f, receiver));
    }
  }

  private void OnDrawGizmos()
  {
    Gizmos.color = Color.blue;
    // Expired records are gathered here and removed after the loop, because removing from a list
    // during foreach throws.
    List<DebugDamageDisplay.DamageRecord> list = new List<DebugDamageDisplay.DamageRecord>();
    foreach (DebugDamageDisplay.DamageRecord current in DebugDamageDisplay.sourcesHit)
    {
      // Expired records are still drawn on this frame.
      if (Time.time > current.expireTime)
      {
        list.Add(current);
      }
      int index;

      // The active check uses the index from targetIdResolver, but the body lookup below uses the
      // raw stored id.
      index = this.targetIdResolver.Get(TargetType.Player, current.targetId);
      if (this.playerStateChecker.IsRealityTargetActive(TargetType.Player, index))
      {
        Rigidbody rigidBodyForTagetType = this.rigidbodyLocator.GetRigidBodyForTagetType(TargetType.Player, current.targetId);
        Vector3 p = VoxelMath.ToWorldScale(current.damage.Position, TargetType.Player);

        // Rotates the local voxel offset by the body rotation, then adds the body position.
        Vector3 point = rigidBodyForTagetType.transform.rotation * p;
        Vector3 b = rigidBodyForTagetType.transform.position + point;

        Gizmos.DrawSphere(b, 0.1f);
      }
    }
    foreach (DebugDamageDisplay.DamageRecord current2 in list)
    {
      DebugDamageDisplay.sourcesHit.Remove(current2);
    }
  }

  internal sealed class DamageRecord
  {
    internal CubeData damage;

    internal float expireTime;

    internal int targetId;

    internal DamageRecord(CubeData damage, float expireTime, int targetId)
    {
      this.damage = damage;
      this.expireTime = expireTime;
      this.targetId = targetId;
    }
  }
}
