/// <summary>
/// Contract with one operation that takes a single boolean flag value.
/// </summary>
internal interface IFlagSetter {
    void SetFlag(bool value);
}
