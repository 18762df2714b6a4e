/// <summary>
/// Serializable data holder for a target selection, with get and set pairs for the selected and
/// highlighted flags, a label, a primary target, arrays of targets and fallback targets, and a
/// final target. The setters store the given references as they are, so an array passed in stays
/// shared with the caller. GetKind reports ComponentKind.TargetSelection.
/// </summary>
public class TargetSelectionData : SerializableBase
{
    private bool isSelected;
    private bool isHighlighted;
    private PositionHandler primaryTarget;
    private string label;
    private PositionHandler[] targets;
    private PositionHandler[] fallbackTargets;
    private PositionHandler finalTarget;

    public bool GetIsSelected()
    {
        return isSelected;
    }

    public void SetIsSelected(bool value)
    {
        isSelected = value;
    }

    public bool GetIsHighlighted()
    {
        return isHighlighted;
    }

    public void SetIsHighlighted(bool value)
    {
        isHighlighted = value;
    }

    public PositionHandler GetPrimaryTarget()
    {
        return primaryTarget;
    }

    public void SetPrimaryTarget(PositionHandler value)
    {
        primaryTarget = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public PositionHandler[] GetTargets()
    {
        return targets;
    }

    public void SetTargets(PositionHandler[] value)
    {
        targets = value;
    }

    public PositionHandler[] GetFallbackTargets()
    {
        return fallbackTargets;
    }

    public void SetFallbackTargets(PositionHandler[] value)
    {
        fallbackTargets = value;
    }

    public PositionHandler GetFinalTarget()
    {
        return finalTarget;
    }

    public void SetFinalTarget(PositionHandler value)
    {
        finalTarget = value;
    }

    public override ComponentKind GetKind()
    {
        return ComponentKind.TargetSelection;
    }
}
