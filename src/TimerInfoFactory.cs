internal static class TimerInfoFactory
{
    internal static FireRequest CreateTimerInfo(int id, Byte3 position, int delta, ChunkStorage storage, TargetType targetType)
    {
        Cube cube = storage.GetCube(position);
        FireRequest request;
        request = new FireRequest();
        request.xqz = id;
        request.xra = position;
        if (!cube.GetData().IsDestroyed())
        {
            request.xrb = cube.GetData().Health + cube.GetData().BonusHealth - delta;
            request.xrc = delta == 0;
        }
        else
        {
            request.xrb = 0;
            request.xrc = false;
        }
        return request;
    }
}
