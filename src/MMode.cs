/// <summary>
/// Map show or hide mode, with undefined as the highest value.
/// </summary>
public enum MMode
{
    ShowMap,
    HideMap,
    undefined
}
