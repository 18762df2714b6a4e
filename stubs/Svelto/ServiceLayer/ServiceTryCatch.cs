/*
 * Stand-in for the framework's ServiceTryCatch (Svelto.ServiceLayer): runs a request's parsing
 * step; if it throws, the catch callback gets the exception, otherwise the success callback
 * runs (outside the try, so that its own errors are not taken for bad data).
 */
using System;

namespace Svelto.ServiceLayer
{
    public static class ServiceTryCatch
    {
        public static void TryCatch(object service, Action tryBlock, Action onSuccess, Action<Exception> onCatch)
        {
            try
            {
                tryBlock();
            }
            catch (Exception e)
            {
                if (onCatch != null)
                {
                    onCatch(e);
                }
                else
                {
                    UnityEngine.Debug.LogException(e);
                }

                return;
            }

            if (onSuccess != null)
            {
                onSuccess();
            }
        }
    }
}
