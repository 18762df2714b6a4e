/* Stand-in for the engine's WWW: there is no network, so a request is finished as soon as it is
   made: with the body of what the game's web server stand-in (GameServers.WebServer) serves at
   the address, else with an error text and no body; no response headers. A coroutine that yields
   it goes on at once. */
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
            body = GameServers.WebServer.Get(url);
            error = body == null ? "No network: " + url + " can't be reached" : null;
            responseHeaders = new Dictionary<string, string>();
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url)
        {
        }

        readonly byte[] body;

        public string url { get; private set; }

        public bool isDone
        {
            get { return true; }
        }

        public string error { get; private set; }

        public Dictionary<string, string> responseHeaders { get; private set; }

        public byte[] bytes
        {
            get { return body ?? new byte[0]; }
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
