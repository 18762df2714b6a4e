/*
 * Returns an average per-item scale. Each of the first numValidItems items counts 1, items up to
 * numItemsMinScale follow a line from diminishingReturnsStart down to diminishingReturnsScale, and
 * later items count diminishingReturnsScale. The sum divided by itemCount is returned and kept in
 * diminishingReturnsValue.
 */
using System;

[Serializable]
public sealed class DiminishingReturnsScalar
{
    public float diminishingReturnsScale;
    public int numValidItems = 4;
    public int numItemsMinScale = 12;
    public float diminishingReturnsStart = 1f;

    [NonSerialized]
    public float diminishingReturnsValue = 1f;

    public float CalculateDiminishingReturnsScale(int itemCount)
    {
        float total = 0f;

        if (itemCount > this.numValidItems)
        {
            total += this.numValidItems;
            int rampItems = this.numItemsMinScale - this.numValidItems;

            if (itemCount > this.numItemsMinScale)
            {
                // whole ramp down to the minimum scale, then the minimum scale for every further item
                total += rampItems * (this.diminishingReturnsStart - this.diminishingReturnsScale) * 0.5f + rampItems * this.diminishingReturnsScale;
                int itemsPastRamp = itemCount - this.numItemsMinScale;
                total += itemsPastRamp * this.diminishingReturnsScale;
            }
            else
            {
                int itemsInRamp = itemCount - this.numValidItems;
                float rampProgress = (float)itemsInRamp / (float)rampItems;
                float endScale = this.diminishingReturnsStart - rampProgress * (this.diminishingReturnsStart - this.diminishingReturnsScale);
                // The ramp sum is a trapezoid, the mean of start and end scale times the items
                // covered. With defaults and scale 0.5, 8 items give 4 + 3.5 = 7.5, so the result
                // is 0.9375. 16 items give 4 + 6 + 2 = 12, so the result is 0.75.
                total += itemsInRamp * (this.diminishingReturnsStart - endScale) * 0.5f + itemsInRamp * endScale;
            }
        }
        else
        {
            total += itemCount;
        }

        this.diminishingReturnsValue = total / itemCount;
        return this.diminishingReturnsValue;
    }
}
