/* Stand-in for the engine's WWW: there is no network, so a request is finished as soon as it is
   made, with an error text, no response headers and no body. A coroutine that yields it goes on
   at once. */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WWW : IEnumerator, IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            error = "No network: " + url + " can't be reached";
            responseHeaders = new Dictionary<string, string>();
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url)
        {
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return true; }
        }

        public string error { get; private set; }

        public Dictionary<string, string> responseHeaders { get; private set; }

        public byte[] bytes
        {
            get { return new byte[0]; }
        }

        public Texture2D texture
        {
            get { return new Texture2D(); }
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !isDone;
        }

        public void Reset()
        {
        }

        public void Dispose()
        {
        }
    }
}
