/// <summary>
/// Network message carrying a tower index, a target type and a list of hits, with a hand-written
/// binary layout. Serialize and Deserialize must keep the same field order: a tower index byte, the
/// hit count as a ushort, and then for each hit three grid coordinates, a ushort damage and a
/// target-type byte.
/// </summary>
internal sealed class FireWeaponAtTowerMessage : SerializableData
{
    public int towerIndex;
    public System.Collections.Generic.List<FireRequest> hits;
    public TargetType targetType;

    public FireWeaponAtTowerMessage(byte[] data) : base(data)
    {
    }

    public FireWeaponAtTowerMessage(int towerIndex, System.Collections.Generic.List<FireRequest> hits, TargetType targetType)
    {
        this.towerIndex = towerIndex;
        this.hits = hits;
        this.targetType = targetType;
    }

    public override byte[] Serialize()
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
            {
                // Only the low 8 bits survive, so a tower index of 300 is sent as 44.
                writer.Write((byte)this.towerIndex);

                // Counts above 65535 wrap, and the loop uses the wrapped count: 70000 hits write
                // only the first 4464.
                ushort count = (ushort)this.hits.Count;
                writer.Write(count);

                for (int i = 0; i < count; i++)
                {
                    FireRequest hit = this.hits[i];

                    writer.Write(hit.gridLocation.x);
                    writer.Write(hit.gridLocation.y);
                    writer.Write(hit.gridLocation.z);

                    ushort damage = (ushort)hit.damage;
                    writer.Write(damage);

                    // The same target type is written again after every hit.
                    writer.Write(System.Convert.ToByte((int)this.targetType));
                }

                return stream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        this.hits = new System.Collections.Generic.List<FireRequest>();

        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
        {
            using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
            {
                this.towerIndex = reader.ReadByte();

                int count = reader.ReadUInt16();
                for (int i = 0; i < count; i++)
                {
                    FireRequest hit = new FireRequest();
                    // Each hit takes the message's tower index, which is not stored per hit on the
                    // wire.
                    hit.towerIndex = this.towerIndex;

                    hit.gridLocation = new Byte3(reader.ReadByte(), reader.ReadByte(), reader.ReadByte());

                    ushort damage = reader.ReadUInt16();
                    hit.damage = damage;

                    // Each hit overwrites this field, so it ends with the last hit's byte; with
                    // zero hits it keeps its earlier value.
                    this.targetType = (TargetType)System.Convert.ToInt32(reader.ReadByte());

                    this.hits.Add(hit);
                }
            }
        }
    }
}
