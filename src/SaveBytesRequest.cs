/*
 * Stores the injected bytes in AssetCache.cachedBytesB and reports success synchronously. Inject
 * and SetAnswer must come before Execute, which dereferences _answer.
 */
using Svelto.ServiceLayer;

sealed class SaveBytesRequest : IServiceRequest<byte[]>, IByteInjectable, IAnswerOnComplete, IServiceRequest
{
   byte[] _bytes;
   IServiceAnswer _answer;

   public void Inject(byte[] bytes)
   {
      _bytes = bytes;
   }

   public IServiceRequest SetAnswer(IServiceAnswer answer)
   {
      _answer = answer;
      return this;
   }

   public void Execute()
   {
      AssetCache.cachedBytesB = _bytes;
      if (_answer.succeed != null)
      {
         _answer.succeed();
      }
   }
}
