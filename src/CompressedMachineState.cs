/*
 * Packs the state of three machine entries, each a position, a rotation and a small integer state,
 * into a byte array, together with a sequence number and two floats, and restores them from one.
 * Serialize compresses each position and rotation through DataCompressor and writes entries 0, 1
 * and 2 in turn, then the three trailing fields. Deserialize reads the same fields in the same
 * order and decompresses them with the matching settings. Both methods share one field layout, so
 * any change to a field's order or width must be made in both.
 */
using System.IO;
using UnityEngine;

internal sealed class CompressedMachineState : SerializableData
{
    /// <summary>
    /// Each array must keep at least three elements: both methods index 0 to 2 directly, and
    /// Deserialize writes into the existing arrays rather than allocating new ones.
    /// </summary>
    public Vector3[]   positions = new Vector3[3];
    public Quaternion[]   rotations = new Quaternion[3];
    /// <summary>
    /// States are written as a signed byte, so only -128 to 127 round-trip; for example, 200 is
    /// cast to -56 and comes back as -56.
    /// </summary>
    public int[]   states = new int[3];

    /// <summary>
    /// These three fields are written after the entries, uncompressed, as a 32-bit integer followed
    /// by two 32-bit floats.
    /// </summary>
    public int sequenceNumber;
    public float timeA;
    public float timeB;

    /// <summary>
    /// In C# field initializers run before the base constructor, so the three arrays already exist
    /// when the bytes are handed to the base class.
    /// </summary>
    public CompressedMachineState(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // Uses the MachinePosition setting; DecompressVector3 must use the same one, or
                // the values read back will not match the ones written.
                DataCompressor.V3Compressed position = DataCompressor.CompressVector3(positions[0], DataCompressor.CompressionType.MachinePosition);
                binaryWriter.Write(position.x);
                binaryWriter.Write(position.y);
                binaryWriter.Write(position.z);
                DataCompressor.Q3Compressed rotation = DataCompressor.CompressQuaternion(rotations[0], DataCompressor.CompressionType.MachineRotation);
                binaryWriter.Write(rotation.x);
                binaryWriter.Write(rotation.y);
                binaryWriter.Write(rotation.z);
                // The state byte follows each entry's rotation, and Deserialize expects exactly
                // this order: position, rotation, state.
                binaryWriter.Write((sbyte)states[0]);
                position = DataCompressor.CompressVector3(positions[1], DataCompressor.CompressionType.MachinePosition);
                binaryWriter.Write(position.x);
                binaryWriter.Write(position.y);
                binaryWriter.Write(position.z);
                rotation = DataCompressor.CompressQuaternion(rotations[1], DataCompressor.CompressionType.MachineRotation);
                binaryWriter.Write(rotation.x);
                binaryWriter.Write(rotation.y);
                binaryWriter.Write(rotation.z);
                binaryWriter.Write((sbyte)states[1]);
                position = DataCompressor.CompressVector3(positions[2], DataCompressor.CompressionType.MachinePosition);
                binaryWriter.Write(position.x);
                binaryWriter.Write(position.y);
                binaryWriter.Write(position.z);
                rotation = DataCompressor.CompressQuaternion(rotations[2], DataCompressor.CompressionType.MachineRotation);
                binaryWriter.Write(rotation.x);
                binaryWriter.Write(rotation.y);
                binaryWriter.Write(rotation.z);
                binaryWriter.Write((sbyte)states[2]);
                binaryWriter.Write(sequenceNumber);
                binaryWriter.Write(timeA);
                binaryWriter.Write(timeB);
                return memoryStream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
            {
                DataCompressor.V3Compressed position;
                position = default(DataCompressor.V3Compressed);
                // Each component is read as a 16-bit integer, so each compressed component written
                // above must take two bytes for the later fields to line up.
                position.x = binaryReader.ReadInt16();
                position.y = binaryReader.ReadInt16();
                position.z = binaryReader.ReadInt16();
                positions[0] = DataCompressor.DecompressVector3(position, DataCompressor.CompressionType.MachinePosition);
                DataCompressor.Q3Compressed rotation;
                rotation = default(DataCompressor.Q3Compressed);
                rotation.x = binaryReader.ReadInt16();
                rotation.y = binaryReader.ReadInt16();
                rotation.z = binaryReader.ReadInt16();
                rotations[0] = DataCompressor.DecompressQuaternion(rotation, DataCompressor.CompressionType.MachineRotation);
                // ReadSByte sign-extends into the int field, so negative states written above come
                // back negative.
                states[0] = binaryReader.ReadSByte();
                position = default(DataCompressor.V3Compressed);
                position.x = binaryReader.ReadInt16();
                position.y = binaryReader.ReadInt16();
                position.z = binaryReader.ReadInt16();
                positions[1] = DataCompressor.DecompressVector3(position, DataCompressor.CompressionType.MachinePosition);
                rotation = default(DataCompressor.Q3Compressed);
                rotation.x = binaryReader.ReadInt16();
                rotation.y = binaryReader.ReadInt16();
                rotation.z = binaryReader.ReadInt16();
                rotations[1] = DataCompressor.DecompressQuaternion(rotation, DataCompressor.CompressionType.MachineRotation);
                states[1] = binaryReader.ReadSByte();
                position = default(DataCompressor.V3Compressed);
                position.x = binaryReader.ReadInt16();
                position.y = binaryReader.ReadInt16();
                position.z = binaryReader.ReadInt16();
                positions[2] = DataCompressor.DecompressVector3(position, DataCompressor.CompressionType.MachinePosition);
                rotation = default(DataCompressor.Q3Compressed);
                rotation.x = binaryReader.ReadInt16();
                rotation.y = binaryReader.ReadInt16();
                rotation.z = binaryReader.ReadInt16();
                rotations[2] = DataCompressor.DecompressQuaternion(rotation, DataCompressor.CompressionType.MachineRotation);
                states[2] = binaryReader.ReadSByte();
                // If data ends before these last fields, BinaryReader throws EndOfStreamException,
                // and the earlier entries have already been overwritten.
                sequenceNumber = binaryReader.ReadInt32();
                timeA = binaryReader.ReadSingle();
                timeB = binaryReader.ReadSingle();
            }
        }
    }
}
