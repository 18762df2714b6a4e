/*
 * Applies the cube hits of a shot that the game server confirmed and turns them into one record
 * per target hit: the target's body and, for each hit cube, the health it has left. The hits of a
 * shot name the target by id, the cube by its cell, the damage (or repair) and whether the cube
 * is destroyed.
 */
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class ItemCalculator
{
    [Inject]
    internal CameraProbe Grids { private get; set; }

    [Inject]
    internal BodyLookup Bodies { private get; set; }

    [Inject]
    internal CubeDamageDistributor Damage { private get; set; }

    [Inject]
    internal HealingDistributor Healing { private get; set; }

    public Dictionary<int, TargetRecord> ApplyDamageHits(TargetType targetType, float time, int shooterId, List<FireRequest> hits)
    {
        Dictionary<int, TargetRecord> records = new Dictionary<int, TargetRecord>();
        foreach (FireRequest hit in hits)
        {
            TargetRecord record = RecordOf(records, targetType, hit.SlotId);
            CubeData cube = CubeOf(targetType, hit);
            if (cube != null)
            {
                Merge(record, Damage.ApplyDamage(hit.SlotId, cube, hit.Amount, hit.IsLocked, 1f, 0, record.Body, targetType));
            }
        }
        return records;
    }

    TargetRecord RecordOf(Dictionary<int, TargetRecord> records, TargetType targetType, int targetId)
    {
        TargetRecord record;
        if (!records.TryGetValue(targetId, out record))
        {
            record = new TargetRecord();
            record.TargetType = targetType;
            record.Body = Bodies.GetRigidbody(targetType, targetId);
            records.Add(targetId, record);
        }
        return record;
    }

    CubeData CubeOf(TargetType targetType, FireRequest hit)
    {
        ChunkStorage grid = Grids.FindGrid(targetType, hit.SlotId);
        Cube cube = grid != null ? grid.GetCube(hit.Location) : null;
        return cube != null ? cube.GetData() : null;
    }

    static void Merge(TargetRecord record, TargetRecord applied)
    {
        if (applied != null)
        {
            foreach (KeyValuePair<CubeData, int> hitCount in applied.hitCounts)
            {
                record.hitCounts[hitCount.Key] = hitCount.Value;
            }
        }
    }

    public Dictionary<int, TargetRecord> CalculateTargets(TargetType targetType, float time, int shooterId, List<FireRequest> hits)
    {
        return ApplyDamageHits(targetType, time, shooterId, hits);
    }

    public Dictionary<int, TargetRecord> CalculateHits(TargetType targetType, float time, int shooterId, List<FireRequest> hits)
    {
        return ApplyDamageHits(targetType, time, shooterId, hits);
    }

    /// <summary>
    /// The records of the repairs of a nano beam, which all fall on players' cubes.
    /// </summary>
    public Dictionary<int, TargetRecord> ApplyHealHits(int shooterId, List<FireRequest> hits)
    {
        Dictionary<int, TargetRecord> records = new Dictionary<int, TargetRecord>();
        foreach (FireRequest hit in hits)
        {
            TargetRecord record = RecordOf(records, TargetType.Player, hit.SlotId);
            CubeData cube = CubeOf(TargetType.Player, hit);
            if (cube != null)
            {
                Merge(record, Healing.HealPlayer(hit.SlotId, cube, hit.Amount, false, 0));
            }
        }
        return records;
    }
}
