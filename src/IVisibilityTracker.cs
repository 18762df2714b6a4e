/// <summary>
/// Write-only flag that tells an implementer whether it is hidden.
/// </summary>
public interface IVisibilityTracker
{
    bool isHidden { set; }
}
