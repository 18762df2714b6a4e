/// <summary>
/// Wraps one bool behind a getter and setter; it starts false.
/// </summary>
internal struct FlagBox
{
    private bool flag;

    public bool GetFlag ()
    {
        return flag;
    }

    public void SetFlag (bool data)
    {
        flag = data;
    }
}
