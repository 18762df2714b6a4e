/// <summary>
/// Holds whether a Simulation.GameStateResult has been recorded and which one. SetResult also sets
/// the flag, and ShouldContinue is false only for Quit.
/// </summary>
internal sealed class GameStateHolder
{
    private bool _hasResult;
    private Simulation.GameStateResult _result;

    public bool HasResult()
    {
        return _hasResult;
    }

    public bool ShouldContinue()
    {
        return _result != Simulation.GameStateResult.Quit;
    }

    public string GetResultName()
    {
        return _result.ToString();
    }

    public void SetHasResult(bool hasResult)
    {
        _hasResult = hasResult;
    }

    public void SetResult(Simulation.GameStateResult result)
    {
        _hasResult = true;
        _result = result;
    }
}
