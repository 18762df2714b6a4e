/*
 * Holds small data types for sprite anchoring and bounds state, a target packet that turns into
 * bytes and back, and a command that sets up a round timer. TargetPacket.Serialize and Deserialize
 * use one fixed field order, so a change to one needs the same change to the other. FireCommand
 * gets its FireData from Inject, and Execute passes four timing values from it to the injected
 * timer.
 */
using System.IO;
using Svelto.Command;
using Svelto.IoC;
using UnityEngine;

/// <summary>
/// Groups a transform, a UI sprite and an offset vector, all set in one step by the constructor.
/// </summary>
internal sealed class SpriteAnchor {
    public Transform Anchor;
    public UISprite Sprite;
    public Vector3 Offset;
    public SpriteAnchor(Transform anchor, UISprite sprite, Vector3 offset) {
        Anchor = anchor;
        Sprite = sprite;
        Offset = offset;
    }
}
/// <summary>
/// The flags all start false and Bounds starts at its default value, because the constructor sets
/// nothing.
/// </summary>
internal sealed class BoundsState {
    public bool IsVisible;
    public bool IsEnabled;
    public bool IsDirty;
    public bool IsLocked;
    public Bounds Bounds;
    public BoundsState() {
    }
}
internal sealed class TargetPacket : SerializableData {
    public int Index;
    public Byte3 Cell;
    public Vector3 Position;
    public bool IsPrimary;
    public bool IsSecondary;
    public TargetType TargetKind;
    public float Range;
    public TargetPacket(int index, Byte3 cell, Vector3 position, bool isPrimary, bool isSecondary, float range, TargetType targetKind) {
        Index = index;
        Cell = cell;
        Position = position;
        IsPrimary = isPrimary;
        IsSecondary = isSecondary;
        Range = range;
        TargetKind = targetKind;
    }
    public TargetPacket(byte[] data) : 
            base(data) {
    }
    /// <summary>
    /// Byte layout in order: index byte, three cell bytes, three compressed position axes, the
    /// Range float, one flag byte, then the target kind as an unsigned 16-bit value.
    /// </summary>
    public override byte[] Serialize() {
        using (MemoryStream stream = new MemoryStream()) {
            using (BinaryWriter writer = new BinaryWriter(stream)) {
                // Index is cast to a byte, so only values 0 to 255 come back unchanged; 300 would
                // come back as 44.
                writer.Write((byte)Index);
                writer.Write(Cell.x);
                writer.Write(Cell.y);
                writer.Write(Cell.z);
                writer.Write(DataCompressor.CompressFloat(Position.x, DataCompressor.CompressionType.FireMissRange));
                writer.Write(DataCompressor.CompressFloat(Position.y, DataCompressor.CompressionType.FireMissRange));
                writer.Write(DataCompressor.CompressFloat(Position.z, DataCompressor.CompressionType.FireMissRange));
                writer.Write(Range);
                // Bit 0 holds IsPrimary and bit 1 holds IsSecondary; primary false and secondary
                // true gives flags 2.
                byte flags = 0;
                flags |= (byte)(IsPrimary ? 1 : 0);
                flags |= (byte)((IsSecondary ? 1 : 0) << 1);
                stream.WriteByte(flags);
                writer.Write((ushort)TargetKind);
                return stream.ToArray();
            }
        }
    }
    /// <summary>
    /// Fields are read in the same order Serialize writes them; if the array is too short, the
    /// BinaryReader throws EndOfStreamException.
    /// </summary>
    public override void Deserialize(byte[] data) {
        using (MemoryStream stream = new MemoryStream(data)) {
            using (BinaryReader reader = new BinaryReader(stream)) {
                Index = reader.ReadByte();
                Cell.x = reader.ReadByte();
                Cell.y = reader.ReadByte();
                Cell.z = reader.ReadByte();
                // Each axis is read as a signed 16-bit value and expanded with the same
                // compression type used when writing.
                Position.x = DataCompressor.DecompressFloat(reader.ReadInt16(), DataCompressor.CompressionType.FireMissRange);
                Position.y = DataCompressor.DecompressFloat(reader.ReadInt16(), DataCompressor.CompressionType.FireMissRange);
                Position.z = DataCompressor.DecompressFloat(reader.ReadInt16(), DataCompressor.CompressionType.FireMissRange);
                Range = reader.ReadSingle();
                byte flags = reader.ReadByte();
                // A flag byte of 3 sets both IsPrimary and IsSecondary.
                IsPrimary = (flags & 1) != 0;
                IsSecondary = ((flags >> 1) & 1) != 0;
                TargetKind = (TargetType)reader.ReadUInt16();
            }
        }
    }
}
internal sealed class FireCommand : ICommand, IInjectableCommand {
    private FireData _fireData;
    public FireCommand() {
    }
    [Inject]
    internal RoundTimer WeaponProvider { private get; set; }
    /// <summary>
    /// runtimeData is kept only if it is a FireData; any other object leaves _fireData null, and
    /// Execute would then throw. The method returns itself so the caller can run Execute next.
    /// </summary>
    public ICommand Inject(object runtimeData) {
        _fireData = runtimeData as FireData;
        return this;
    }
    public void Execute() {
        WeaponProvider.Configure(_fireData.warmupDuration, _fireData.intervalDuration, _fireData.batchSize, _fireData.totalDuration);
    }
}
