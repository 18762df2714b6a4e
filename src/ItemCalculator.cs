/*
 * Turns the cube hits of a shot into one record per target hit: the target's body and, for each
 * hit cube, the damage (or repair) it takes. The hits of a shot name the target by id and the
 * cube by its cell.
 */
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class ItemCalculator
{
    [Inject]
    internal CameraProbe Grids { private get; set; }

    [Inject]
    internal BodyLookup Bodies { private get; set; }

    public Dictionary<int, TargetRecord> mdf(TargetType targetType, float time, int shooterId, List<FireRequest> hits)
    {
        Dictionary<int, TargetRecord> records = new Dictionary<int, TargetRecord>();
        foreach (FireRequest hit in hits)
        {
            TargetRecord record;
            if (!records.TryGetValue(hit.SlotId, out record))
            {
                record = new TargetRecord();
                record.TargetType = targetType;
                record.Body = Bodies.rlo(targetType, hit.SlotId);
                records.Add(hit.SlotId, record);
            }
            ChunkStorage grid = Grids.ulv(targetType, hit.SlotId);
            Cube cube = grid != null ? grid.GetCube(hit.Location) : null;
            if (cube != null)
            {
                int amount;
                record.hitCounts.TryGetValue(cube.GetData(), out amount);
                record.hitCounts[cube.GetData()] = amount + hit.Amount;
            }
        }
        return records;
    }

    public Dictionary<int, TargetRecord> CalculateTargets(TargetType targetType, float time, int shooterId, List<FireRequest> hits)
    {
        return mdf(targetType, time, shooterId, hits);
    }

    public Dictionary<int, TargetRecord> CalculateHits(TargetType targetType, float time, int shooterId, List<FireRequest> hits)
    {
        return mdf(targetType, time, shooterId, hits);
    }

    /// <summary>
    /// The records of the secondary hits of a shot, which all fall on players.
    /// </summary>
    public Dictionary<int, TargetRecord> mdg(int shooterId, List<FireRequest> hits)
    {
        return mdf(TargetType.Player, 0f, shooterId, hits);
    }
}
