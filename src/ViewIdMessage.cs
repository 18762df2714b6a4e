/*
 * Wraps a NetworkViewID; its payload is one zero byte, and Deserialize reads nothing back.
 */
using UnityEngine;

sealed class ViewIdMessage : NetworkViewMessage
{
	public override byte[] Serialize()
	{
		return new byte[1];
	}

	public override void Deserialize(byte[] data)
	{
	}

	public ViewIdMessage(byte[] data)
		: base(data)
	{
	}

	public ViewIdMessage(NetworkViewID networkviewId)
	{
		ViewId = networkviewId;
	}
}
