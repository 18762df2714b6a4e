/*
 * Service request that loads a file's bytes once into the static ResourceCache and hands a copy to
 * the answer's succeed callback.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal sealed class FileBytesLoadRequest : IAnswerOnComplete<List<byte>>, IFileBytesLoadRequest, IServiceRequest
{
    IServiceAnswer<List<byte>> answer;

    public FileBytesLoadRequest()
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<List<byte>> a)
    {
        answer = a;
        return this;
    }

    public void Execute()
    {
        if (ResourceCache.CachedBytes == null)
        {
            if (System.IO.File.Exists(StringResolver.ResolveString(85251888)))
            {
                using (System.IO.FileStream fileStream = new System.IO.FileStream(StringResolver.ResolveString(85251888), System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    ResourceCache.CachedBytes = new byte[fileStream.Length];
                    fileStream.Read(ResourceCache.CachedBytes, 0, (int)fileStream.Length);
                }
            }
            else
            {
                // A missing file caches an empty array, so later requests do not check the disk
                // again and succeed receives an empty list.
                ResourceCache.CachedBytes = new byte[0];
            }
        }
        if (answer != null && answer.succeed != null)
        {
            // The new List copies the cache, so a caller that changes the list leaves the cached
            // bytes intact.
            answer.succeed(new List<byte>(ResourceCache.CachedBytes));
        }
    }
}
