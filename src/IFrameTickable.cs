/// <summary>
/// Contract for objects driven through a single parameterless Tick call.
/// </summary>
internal interface IFrameTickable {
    void Tick();
}
