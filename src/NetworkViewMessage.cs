using System;
using UnityEngine;

/// <summary>
/// Serializable data that contains a network view id
/// </summary>
internal abstract class NetworkViewMessage : SerializableData
{
    public NetworkViewID ViewId;

    public NetworkViewMessage()
    {
    }

    public NetworkViewMessage(byte[] data) : base(data)
    {
    }
}
