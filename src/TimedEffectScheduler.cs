/*
 * Keeps each cube's pending damage and pending healing in step with effects that are in flight.
 * Each added effect is stored under its time in the primary (damage) or secondary (healing)
 * dictionary, and its amounts are added to the target cubes. Removing it, or letting Tick expire
 * it four seconds later, subtracts the same amounts again. Removal only happens when the shooter
 * is known in PlayerIdentity and PlayerStatus reports a player slot, and the stored entry must
 * match by exact time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utility;
using Svelto.Context;
using Svelto.Ticker;

sealed class TimedEffectScheduler : Svelto.Ticker.ITickable, Svelto.Ticker.ITickableBase
{
  /// <summary>
  /// Keys are effect times, so each dictionary holds one effect per time value.
  /// </summary>
  System.Collections.Generic.Dictionary<float, TimedEffectScheduler.PendingEffect> primaryEffects = new System.Collections.Generic.Dictionary<float, TimedEffectScheduler.PendingEffect>();
  System.Collections.Generic.Dictionary<float, TimedEffectScheduler.PendingEffect> secondaryEffects = new System.Collections.Generic.Dictionary<float, TimedEffectScheduler.PendingEffect>();
  /// <summary>
  /// Cleared and refilled on every Tick.
  /// </summary>
  Svelto.DataStructures.FasterList<float> expiredKeys = new Svelto.DataStructures.FasterList<float>();
  CameraProbe targets;
  TargetAssignments playerStatus;
  TargetIndexTable playerIdentity;
  [Svelto.IoC.Inject]
  public CameraProbe Targets
  {
    private get
    {
      return this.targets;
    }
    set
    {
      this.targets = value;
    }
  }

  [Svelto.IoC.Inject]
  public TargetAssignments PlayerStatus
  {
    private get
    {
      return this.playerStatus;
    }
    set
    {
      this.playerStatus = value;
    }
  }

  [Svelto.IoC.Inject]
  public TargetIndexTable PlayerIdentity
  {
    private get
    {
      return this.playerIdentity;
    }
    set
    {
      this.playerIdentity = value;
    }
  }

  public void AddPrimaryEffect(TimedEffectSource source, TargetType targetType)
  {
    // An effect with no hit results is neither stored nor applied.
    if (source.hitResults.Count > 0)
    {
      // While the time is already taken, AdvanceTime moves the source forward. If the time stops
      // changing, the loop exits and the indexer assignment replaces the entry already stored at
      // that time.
      float previousKey = source.GetTime();
      while (this.primaryEffects.ContainsKey(source.GetTime()))
      {
        source.AdvanceTime();
        if (previousKey == source.GetTime())
        {
          break;
        }

        previousKey = source.GetTime();
      }

      // This advanced time is the key that removal and Tick later look up, so the source must
      // report the same time when it is removed.
      this.primaryEffects[source.GetTime()] = new TimedEffectScheduler.PendingEffect(targetType, source.hitResults);
      this.ApplyPrimaryModifiers(source.hitResults, targetType, true);
    }
  }

  public void AddPrimaryEffect(EffectSource source, TargetType targetType)
  {
    if (source.hitCubes.Count > 0)
    {
      float previousKey = source.GetTime();
      while (this.primaryEffects.ContainsKey(source.GetTime()))
      {
        source.AdvanceTime();
        if (previousKey == source.GetTime())
        {
          break;
        }

        previousKey = source.GetTime();
      }

      this.primaryEffects[source.GetTime()] = new TimedEffectScheduler.PendingEffect(targetType, source.hitCubes);
      this.ApplyPrimaryModifiers(source.hitCubes, targetType, true);
    }
  }

  public void AddSecondaryEffect(EffectSource source, TargetType targetType)
  {
    if (source._secondaryCubes.Count > 0)
    {
      float previousKey = source.GetTime();
      while (this.secondaryEffects.ContainsKey(source.GetTime()))
      {
        source.AdvanceTime();
        if (previousKey == source.GetTime())
        {
          break;
        }

        previousKey = source.GetTime();
      }

      this.secondaryEffects[source.GetTime()] = new TimedEffectScheduler.PendingEffect(targetType, source._secondaryCubes);
      this.ApplySecondaryModifiers(source._secondaryCubes, targetType, true);
    }
  }

  public void RemovePrimaryEffect(ActionData action, TargetType targetType)
  {
    if (this.PlayerIdentity.Contains(TargetType.Player, action.machineId))
    {
      int playerIndex = this.PlayerIdentity.Get(TargetType.Player, action.machineId);
      if (this.PlayerStatus.IsPlayerSlot(playerIndex))
      {
        // The stored entry is matched by exact float equality on the action's time; a missing
        // entry only logs a warning.
        if (this.primaryEffects.ContainsKey(action.GetTime()))
        {
          this.ApplyPrimaryModifiers(this.primaryEffects[action.GetTime()].Modifiers, targetType, false);
          this.primaryEffects.Remove(action.GetTime());
        }
        else
        {
          Utility.Console.LogWarning(StringResolver.ResolveString(85241322));
        }
      }
    }
  }

  public void RemovePrimaryEffect(EffectSource source, TargetType targetType)
  {
    if (this.PlayerIdentity.Contains(TargetType.Player, source.shooterId))
    {
      int playerIndex = this.PlayerIdentity.Get(TargetType.Player, source.shooterId);
      if (this.PlayerStatus.IsPlayerSlot(playerIndex))
      {
        if (this.primaryEffects.ContainsKey(source.GetTime()))
        {
          // The amounts subtracted are the ones stored with the entry, not the source's current
          // list.
          this.ApplyPrimaryModifiers(this.primaryEffects[source.GetTime()].Modifiers, targetType, false);
          this.primaryEffects.Remove(source.GetTime());
        }
        else
        {
          Utility.Console.LogWarning(StringResolver.ResolveString(85241322));
        }
      }
    }
  }

  public void RemoveSecondaryEffect(EffectSource source, TargetType targetType)
  {
    if (this.PlayerIdentity.Contains(TargetType.Player, source.shooterId))
    {
      int playerIndex = this.PlayerIdentity.Get(TargetType.Player, source.shooterId);
      if (this.PlayerStatus.IsPlayerSlot(playerIndex))
      {
        if (this.secondaryEffects.ContainsKey(source.GetTime()))
        {
          // The healing subtracted is read from source._secondaryCubes at removal time.
          this.secondaryEffects.Remove(source.GetTime());
          this.ApplySecondaryModifiers(source._secondaryCubes, targetType, false);
        }
        else
        {
          Utility.Console.LogWarning(StringResolver.ResolveString(85241219));
        }
      }
    }
  }

  void ApplyPrimaryModifiers(System.Collections.Generic.List<FireRequest> requests, TargetType targetType, bool apply)
  {
    int i;
    // The grid lookup is cached across consecutive requests with the same SlotId: SlotIds 2, 2, 5
    // cost two FindGrid calls. The null check forces a lookup on the first request even when its
    // SlotId is 0.
    int currentChunk = 0;
    ChunkStorage chunk = null;
    for (i = 0; i < requests.Count; i++)
    {
      Cube cube;
      FireRequest request = requests[i];
      if (this.Targets.HasGrid(targetType, request.SlotId))
      {
        if (chunk == null || currentChunk != request.SlotId)
        {
          currentChunk = request.SlotId;
          chunk = this.Targets.FindGrid(targetType, currentChunk);
        }

        cube = chunk.GetCube(request.Location);
        if (apply)
        {
          cube.GetData().PendingDamage += request.Amount;
        }
        else
        {
          cube.GetData().PendingDamage -= request.Amount;
        }
      }
    }
  }

  void ApplySecondaryModifiers(System.Collections.Generic.List<FireRequest> requests, TargetType targetType, bool apply)
  {
    ChunkStorage chunk;
    int i;
    int currentChunk = 0;
    chunk = null;
    for (i = 0; i < requests.Count; i++)
    {
      Cube cube;
      FireRequest request = requests[i];
      if (this.Targets.HasGrid(targetType, request.SlotId))
      {
        if (chunk == null || currentChunk != request.SlotId)
        {
          currentChunk = request.SlotId;
          chunk = this.Targets.FindGrid(targetType, currentChunk);
        }

        // A FindGrid result of null also skips the request here.
        if (chunk != null)
        {
          cube = chunk.GetCube(request.Location);
          if (apply)
          {
            cube.GetData().pendingHealing += request.Amount;
          }
          else
          {
            cube.GetData().pendingHealing -= request.Amount;
          }
        }
      }
    }
  }

  public void Tick(float deltaTime)
  {
    // Expired keys are gathered first and removed after both loops, since removing from a
    // Dictionary while enumerating it throws InvalidOperationException.
    this.expiredKeys.Clear();
    int i;
    float key;
    foreach (System.Collections.Generic.KeyValuePair<float, TimedEffectScheduler.PendingEffect> primary in this.primaryEffects)
    {
      // An entry expires strictly after four seconds: key 10.0 expires once GameTime.GetTime()
      // exceeds 14.0. Its amounts are subtracted before the entry is removed.
      if (primary.Key + 4f < GameTime.GetTime())
      {
        this.expiredKeys.Add(primary.Key);
        this.ApplyPrimaryModifiers(primary.Value.Modifiers, primary.Value.Target, false);
        Utility.Console.LogWarning(StringResolver.ResolveString(85240920) + primary.Key);
      }
    }

    foreach (System.Collections.Generic.KeyValuePair<float, TimedEffectScheduler.PendingEffect> secondary in this.secondaryEffects)
    {
      if (secondary.Key + 4f < GameTime.GetTime())
      {
        this.expiredKeys.Add(secondary.Key);
        this.ApplySecondaryModifiers(secondary.Value.Modifiers, secondary.Value.Target, false);
        Utility.Console.LogWarning(StringResolver.ResolveString(85240959) + secondary.Key);
      }
    }

    // Each expired key is removed from both dictionaries, so an entry with the same time in the
    // other dictionary goes too.
    for (i = 0; i < this.expiredKeys.Count; i++)
    {
      key = this.expiredKeys[i];
      this.primaryEffects.Remove(key);
      this.secondaryEffects.Remove(key);
    }
  }

  /// <summary>
  /// Keeps the target type and the list reference needed to subtract the amounts again later.
  /// </summary>
  struct PendingEffect
  {
    public TargetType Target;
    public System.Collections.Generic.List<FireRequest> Modifiers;

    public PendingEffect(TargetType target, System.Collections.Generic.List<FireRequest> modifiers)
    {
      this.Target = target;
      this.Modifiers = modifiers;
    }
  }
}
