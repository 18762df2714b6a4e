/*
 * The hint system as the scene's hint data and hint widget see it: the data hands over its hints
 * and the time between two hints, and the widget registers itself to show them.
 */
using System.Collections.Generic;

internal interface IHintSystem
{
    HintSystemWidget hintSystemWidget { set; }

    void AddHints(List<Hint> hints, float hintPeriod);
}
