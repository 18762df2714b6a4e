/*
 * The inputs of the other players as the game server relays them: per player, the steering and
 * forward axes, moving up or down, the headlight toggle and the alignment rectifier pulse.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class RemoteInputData : SerializableData
{
    public Dictionary<int, PlayerInput> playerInputs = new Dictionary<int, PlayerInput>();

    internal sealed class PlayerInput
    {
        public float horizontalAxis;
        public float forwardAxis;
        public bool moveUpwards;
        public bool moveDown;
        public bool toggleLight;
        public bool pulseAR;
    }

    public RemoteInputData(Dictionary<int, PlayerInput> inputs)
    {
        playerInputs = inputs;
    }

    public RemoteInputData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(playerInputs.Count);
                foreach (KeyValuePair<int, PlayerInput> input in playerInputs)
                {
                    writer.Write(input.Key);
                    writer.Write(input.Value.horizontalAxis);
                    writer.Write(input.Value.forwardAxis);
                    writer.Write(input.Value.moveUpwards);
                    writer.Write(input.Value.moveDown);
                    writer.Write(input.Value.toggleLight);
                    writer.Write(input.Value.pulseAR);
                }
                return stream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    int playerId = reader.ReadInt32();
                    PlayerInput input = new PlayerInput();
                    input.horizontalAxis = reader.ReadSingle();
                    input.forwardAxis = reader.ReadSingle();
                    input.moveUpwards = reader.ReadBoolean();
                    input.moveDown = reader.ReadBoolean();
                    input.toggleLight = reader.ReadBoolean();
                    input.pulseAR = reader.ReadBoolean();
                    playerInputs[playerId] = input;
                }
            }
        }
    }
}
