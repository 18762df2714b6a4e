internal struct ReadyStatus
{
    private bool _isReady;
    public bool IsReady()
    {
        return _isReady;
    }
    public void SetReady(bool ready)
    {
        _isReady = ready;
    }

    private string _message;
    public string GetMessage()
    {
        return _message;
    }
    public void SetMessage(string message)
    {
        _message = message;
    }
}
