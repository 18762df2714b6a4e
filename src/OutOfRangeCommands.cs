/*
 * Provides a social-service handler that reads a friend count from Photon event parameters and
 * emits it. It also defines two network messages with hand-written binary layouts: a player id
 * stored as one byte, and a ping holding two tile coordinates, a ping kind and a position. Each
 * Deserialize reads its fields in the same order and sizes that its Serialize writes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SocialServiceLayer;
using UnityEngine;

internal sealed class FriendCountEventHandler : ActionEmitter<int> {
	public override SocialEventCode GetEventCode() {
		return SocialEventCode.FriendCount;
	}

	protected override void HandleEvent(ExitGames.Client.Photon.EventData photonEvent) {
		// Parameter key 4 holds the count. The lookup throws if the key is missing, and the cast
		// throws if the value is not a boxed int.
		int count = (int)((Dictionary<byte, object>)photonEvent.Parameters)[4];
		Emit(count);
	}
}

internal sealed class PlayerIdMessage : SerializableData {
	private int _playerId;

	public PlayerIdMessage(int playerId) {
		SetPlayerId(playerId);
	}

	public PlayerIdMessage(byte[] data) : base(data) {
	}

	public int GetPlayerId() {
		return _playerId;
	}

	private void SetPlayerId(int playerId) {
		_playerId = playerId;
	}

	public override byte[] Serialize() {
		using (MemoryStream stream = new MemoryStream()) {
			using (BinaryWriter writer = new BinaryWriter(stream)) {
				// Convert.ToByte throws OverflowException for ids outside 0 to 255, so only ids in
				// that range can be serialized.
				writer.Write(Convert.ToByte(GetPlayerId()));
				return stream.ToArray();
			}
		}
	}

	public override void Deserialize(byte[] data) {
		using (MemoryStream stream = new MemoryStream(data)) {
			using (BinaryReader reader = new BinaryReader(stream)) {
				SetPlayerId(Convert.ToInt32(reader.ReadByte()));
			}
		}
	}
}

internal sealed class PingMessage : SerializableData {
	public int tileX;
	public int tileY;
	public Simulation.PingType kind;
	public Vector3 position;

	public PingMessage(int tileX, int tileY, Simulation.PingType kind, Vector3 position) {
		this.tileX = tileX;
		this.tileY = tileY;
		this.kind = kind;
		this.position = position;
	}

	public PingMessage(byte[] data) : base(data) {
	}

	public override byte[] Serialize() {
		using (MemoryStream stream = new MemoryStream()) {
			using (BinaryWriter writer = new BinaryWriter(stream)) {
				// The layout is tileX, tileY and kind as 4 bytes each, then x, y and z widened to
				// 8-byte doubles, 36 bytes in total, in the machine's byte order.
				writer.Write(BitConverter.GetBytes(tileX));
				writer.Write(BitConverter.GetBytes(tileY));
				writer.Write(BitConverter.GetBytes((int)kind));
				writer.Write(BitConverter.GetBytes((double)position.x));
				writer.Write(BitConverter.GetBytes((double)position.y));
				writer.Write(BitConverter.GetBytes((double)position.z));
				return stream.ToArray();
			}
		}
	}

	public override void Deserialize(byte[] data) {
		using (MemoryStream stream = new MemoryStream(data)) {
			using (BinaryReader reader = new BinaryReader(stream)) {
				tileX = BitConverter.ToInt32(reader.ReadBytes(4), 0);
				tileY = BitConverter.ToInt32(reader.ReadBytes(4), 0);
				kind = (Simulation.PingType)BitConverter.ToInt32(reader.ReadBytes(4), 0);
				double x = BitConverter.ToDouble(reader.ReadBytes(8), 0);
				double y = BitConverter.ToDouble(reader.ReadBytes(8), 0);
				double z = BitConverter.ToDouble(reader.ReadBytes(8), 0);
				// The doubles are narrowed back to float, which restores the original values
				// because they started as floats.
				position = new Vector3((float)x, (float)y, (float)z);
			}
		}
	}
}
