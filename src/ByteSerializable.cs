/// <summary>
/// Stores an int and serializes it as a single byte, so the value is read back as an int from 0 to
/// 255.
/// </summary>
internal sealed class ByteSerializable : SerializableData {
	private int _value;
    public ByteSerializable(int value) {
        SetValue(value);
    }
    public ByteSerializable(byte[] data) : base(data) {
    }
    public override byte[] Serialize() {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        try {
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
            try {
                // The cast keeps only the low 8 bits: 300 is written as 44. Values outside 0 to
                // 255 therefore come back changed after a round trip.
                writer.Write((byte)GetValue());
                return stream.ToArray();
            } finally {
                ((System.IDisposable)writer).Dispose();
            }
        } finally {
            ((System.IDisposable)stream).Dispose();
        }
    }
    public override void Deserialize(byte[] data) {
        System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
        try {
            System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
            try {
                // Only the first byte is read, and any further bytes in data are ignored. An empty
                // array throws EndOfStreamException.
                SetValue((int)reader.ReadByte());
            } finally {
                ((System.IDisposable)reader).Dispose();
            }
        } finally {
            ((System.IDisposable)stream).Dispose();
        }
    }
    public int GetValue() {
        return _value;
    }
    public void SetValue(int value) {
        _value = value;
    }
}
