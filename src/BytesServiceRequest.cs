/*
 * Service request that stores its injected bytes in AssetCache.cachedBytesA on Execute, then
 * reports success through its answer.
 */
using Svelto.ServiceLayer;

internal sealed class BytesServiceRequest :
    IServiceRequest<byte[]>,
    ChunkRequest,
    IAnswerOnComplete
{
    byte[] hordeXML;
    IServiceAnswer answer;

    public BytesServiceRequest() {}

    public void Inject(byte[] data)
    {
        hordeXML = data;
    }

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        this.answer = answer;
        return this;
    }

    public void Execute()
    {
        AssetCache.cachedBytesA = hordeXML;
        // SetAnswer must have run before Execute.
        if (answer.succeed != null)
            answer.succeed();
    }
}
