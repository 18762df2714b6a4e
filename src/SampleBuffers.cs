/*
 * Groups five lists in one object. The constructor stores the given list references, so the caller
 * and this object share the same lists.
 */
using System.Collections.Generic;

internal sealed class SampleBuffers
{
    public List<float> Durations;
    public List<uint> ItemIds;
    public List<uint> Counts;
    public List<string> Labels;
    public List<uint> Levels;

    public SampleBuffers(List<float> durations, List<uint> itemIds, List<uint> counts, List<string> labels, List<uint> levels)
    {
        Durations = durations;
        ItemIds = itemIds;
        Counts = counts;
        Labels = labels;
        Levels = levels;
    }
}
