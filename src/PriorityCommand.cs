sealed class PriorityCommand : rm
{
    protected override int GetPriority()
    {
        return 10;
    }
}
