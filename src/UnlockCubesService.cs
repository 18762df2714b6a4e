/*
 * Unlocks tech tree nodes on the server, which takes their unlock price from the RP: the request
 * is the count, then the nodes' cube ids; the server answers with the wallet after the unlock.
 */
using PlayerIOClient;
using Svelto.ServiceLayer;

internal sealed class UnlockCubesService : LoadWalletService, IServiceRequest<uint[]>
{
    uint[] _cubeIds;

    public UnlockCubesService() : base(ServerOperationCode.UNLOCK_CUBES)
    {
    }

    public void Inject(uint[] cubeIds)
    {
        _cubeIds = cubeIds;
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create("UnlockCubes");
        message.Add((uint)_cubeIds.Length);
        foreach (uint cubeId in _cubeIds)
        {
            message.Add(cubeId);
        }
        return message;
    }
}
