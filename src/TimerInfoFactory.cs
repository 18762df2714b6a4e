internal static class TimerInfoFactory
{
    internal static FireRequest CreateTimerInfo(int id, Byte3 position, int delta, ChunkStorage storage, TargetType targetType)
    {
        Cube cube = storage.GetCube(position);
        FireRequest request;
        request = new FireRequest();
        request.SlotId = id;
        request.Location = position;
        if (!cube.GetData().IsDestroyed())
        {
            request.Amount = cube.GetData().Health + cube.GetData().BonusHealth - delta;
            request.IsLocked = delta == 0;
        }
        else
        {
            request.Amount = 0;
            request.IsLocked = false;
        }
        return request;
    }
}
