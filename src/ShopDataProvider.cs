/*
 * Loads the robot thumbnails the shops and the garage show, from their address, and keeps each
 * one it got so that it is loaded only once. The callback runs only for a thumbnail that arrived.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Svelto.Tasks;
using UnityEngine;

internal sealed class ShopDataProvider
{
    readonly Dictionary<string, Texture2D> _thumbnails = new Dictionary<string, Texture2D>();

    public void LoadTextureFromURL(string url, Action<Texture2D> onLoaded)
    {
        Texture2D thumbnail;
        if (_thumbnails.TryGetValue(url, out thumbnail))
        {
            onLoaded(thumbnail);
        }
        else
        {
            TaskRunner.Instance.Run(Download(url, onLoaded), true);
        }
    }

    IEnumerator Download(string url, Action<Texture2D> onLoaded)
    {
        WWW request = new WWW(url);
        yield return request;
        if (string.IsNullOrEmpty(request.error))
        {
            _thumbnails[url] = request.texture;
            onLoaded(request.texture);
        }
    }
}
