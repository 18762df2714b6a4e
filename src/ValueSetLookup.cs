/*
 * Finds the cost tier a community robot belongs to: the first tier whose upper bound (Value1) is
 * at least the robot's ranking, or null when it is above every tier.
 */
using System.Collections.Generic;

internal static class ValueSetLookup
{
    public static ValueSet Find(List<ValueSet> tiers, uint ranking)
    {
        if (tiers == null)
        {
            return null;
        }
        for (int i = 0; i < tiers.Count; i++)
        {
            if (ranking <= tiers[i].Value1)
            {
                return tiers[i];
            }
        }
        return null;
    }
}
