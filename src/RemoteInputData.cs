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
        public float lfv;
        public float lfw;
        public bool lfx;
        public bool lfy;
        public bool lfz;
        public bool lga;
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
                    writer.Write(input.Value.lfv);
                    writer.Write(input.Value.lfw);
                    writer.Write(input.Value.lfx);
                    writer.Write(input.Value.lfy);
                    writer.Write(input.Value.lfz);
                    writer.Write(input.Value.lga);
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
                    input.lfv = reader.ReadSingle();
                    input.lfw = reader.ReadSingle();
                    input.lfx = reader.ReadBoolean();
                    input.lfy = reader.ReadBoolean();
                    input.lfz = reader.ReadBoolean();
                    input.lga = reader.ReadBoolean();
                    playerInputs[playerId] = input;
                }
            }
        }
    }
}
