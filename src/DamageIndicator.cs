/*
 * Shows a pooled on-screen indicator that points from the camera's heading toward the direction a
 * hit travelled, whenever the damager is a player slot. DamagedDic holds one running fade sequence
 * per damaged target, so a repeat hit restarts that sequence instead of spawning a second
 * indicator. The update callback re-aims the indicator every tween step. The completion callback
 * returns it to the pool and drops the dictionary entry.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;

using Svelto.IoC;

using System;
using System.Collections.Generic;

using UnityEngine;

public class DamageIndicator : MonoBehaviour
{
  public GameObject Indicator;

  public float fadeInTime = 0.2f;

  public float fadeOutTime = 2.8f;

  /// <summary>
  /// This widget's transform; its parent becomes the parent of every indicator.
  /// </summary>
  private Transform ourTransform;

  /// <summary>
  /// The main camera, whose flattened forward and right vectors set the indicator's angle.
  /// </summary>
  private Transform myTransform;

  [Inject]
  internal GameObjectPool IndicatorPool { private get; set; }

  [Inject]
  internal ButtonService DamageEvents { private get; set; }

  [Inject]
  internal TargetAssignments PlayerRegistry { private get; set; }

  [Inject]
  internal TargetIndexTable TargetIdResolver { private get; set; }

  [Inject]
  internal BodyLookup RigidbodyLocator { private get; set; }

  /// <summary>
  /// Keyed by damagee id; an entry exists only while its sequence is running.
  /// </summary>
  private Dictionary<int, Sequence> DamagedDic = new Dictionary<int, Sequence>();

  /// <summary>
  /// Needs the injected services to be set before Start and Camera.main to exist. The template is
  /// hidden and four copies are preallocated.
  /// </summary>
  void Start()
  {
    this.ourTransform = base.transform;
    this.myTransform = Camera.main.transform;
    this.Indicator.gameObject.SetActive(false);
    this.DamageEvents.AddOnDamageDoneListener(new Action<int, int>(this.OnDamageDone));
    this.IndicatorPool.Preallocate(this.Indicator, 4);
  }

  private void OnDestroy()
  {
    foreach (KeyValuePair<int, Sequence> current in this.DamagedDic)
    {
      current.Value.Kill();
    }
  }

  private void OnDamageDone(int damagee, int damager)
  {
    // A destroyed widget compares equal to null; it ignores hits reported after teardown.
    if (this == null)
    {
      return;
    }
    if (this.PlayerRegistry.IsPlayerSlot(damager) && !this.DamagedDic.ContainsKey(damagee))
    {
      // Both ids are mapped through GetExtra before the body lookup. The bodies are captured once,
      // for the lifetime of this indicator.
      int index = this.TargetIdResolver.GetExtra(TargetType.Player, damagee);
      Rigidbody rigidBody = this.RigidbodyLocator.GetRigidBodyForTagetType(TargetType.Player, index);
      int index2 = this.TargetIdResolver.GetExtra(TargetType.Player, damager);
      Rigidbody rigidBody2 = this.RigidbodyLocator.GetRigidBodyForTagetType(TargetType.Player, index2);
      GameObject indicator = this.IndicatorPool.Use(this.Indicator);

      indicator.SetActive(true);
      indicator.transform.parent = this.ourTransform.parent;
      // Reparenting keeps the world scale, so the local scale is reset to one.
      indicator.transform.localScale = Vector3.one;

      Sequence sequence = this.StartHitEffect(indicator, delegate
      {
        this.IndicatorPool.Recycle(indicator);
        this.DamagedDic.Remove(damagee);
      }, delegate
      {
        this.UpdateRotation(indicator, rigidBody, rigidBody2, damagee);
      });
      this.DamagedDic.Add(damagee, sequence);
      return;
    }

    if (this.PlayerRegistry.IsPlayerSlot(damager) && this.DamagedDic.ContainsKey(damagee))
    {
      // A fresh hit on a target that already has an indicator replays the fade from the start.
      this.DamagedDic[damagee].Restart();
    }
  }

  /// <summary>
  /// Flattens both the camera forward and the damager-to-damagee direction onto the ground plane
  /// and takes the angle between them. A direction equal to the camera forward gives 0°; one along
  /// the camera's right gives a dot of 0, so 90°, negated to -90° because it points right.
  /// </summary>
  private void UpdateRotation(GameObject effect, Rigidbody damagee, Rigidbody damager, int instanceID)
  {
    if (damagee != null && damager != null)
    {
      Vector3 normalized = (damagee.position - damager.position).normalized;
      Vector3 forward = this.myTransform.forward;
      Vector3 right = this.myTransform.right;
      forward.y = 0f;
      normalized.y = 0f;
      forward.Normalize();
      normalized.Normalize();
      // The clamp keeps rounding error from pushing Acos outside its -1..1 domain; 57.29578
      // converts radians to degrees.
      float f = Mathf.Clamp(Vector3.Dot(forward, normalized), -1f, 1f);
      float z = Mathf.Acos(f) * 57.29578f;
      float num2 = Vector3.Dot(right, normalized);
      if (num2 > 0f)
      {
        z *= -1f;
      }
      effect.transform.rotation = Quaternion.Euler(0f, 0f, z);
      return;
    }
    // If either body is gone, jumps to the sequence end so the completion callback recycles the
    // indicator.
    this.DamagedDic[instanceID].GoTo(this.fadeInTime + this.fadeOutTime);
  }

  /// <summary>
  /// Fades the first child UISprite in and then out, 3 s in total with the defaults. Without a
  /// sprite the sequence is empty but is still played and returned.
  /// </summary>
  private Sequence StartHitEffect(GameObject effect, TweenDelegate.TweenCallback onComplete, TweenDelegate.TweenCallback onUpdate)
  {
    UISprite componentInChildren = effect.GetComponentInChildren<UISprite>();
    Sequence sequence = new Sequence(new SequenceParms().OnComplete(onComplete).OnUpdate(onUpdate));
    if (componentInChildren != null)
    {
      Color color = componentInChildren.color;
      // Alpha is zeroed before the first tween so the fade-in starts invisible.
      color.a = 0f;
      componentInChildren.color = color;
      color.a = 1f;
      sequence.Append(HOTween.To(componentInChildren, this.fadeInTime, new TweenParms().Prop("color", color).Ease(EaseType.EaseInSine)));
      color.a = 0f;
      sequence.Append(HOTween.To(componentInChildren, this.fadeOutTime, new TweenParms().Prop("color", color).Ease(EaseType.EaseOutSine)));
    }
    sequence.Play();
    return sequence;
  }
}
