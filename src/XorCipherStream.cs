/// <summary>
/// Wraps a stream and combines each byte by XOR with a mask built from a key and the byte's
/// absolute position. Seeking, length, position and flushing go straight through to the base
/// stream. Since XOR with the same mask undoes itself, Read at the same positions with the same key
/// restores what Write stored.
/// </summary>
internal sealed class XorCipherStream : System.IO.Stream {
	private readonly int _key;
	private System.IO.Stream _baseStream;
    public XorCipherStream(System.IO.Stream baseStream, int key) {
        SetBaseStream(baseStream);
        _key = key;
    }
    public System.IO.Stream GetBaseStream() {
        return _baseStream;
    }
    private void SetBaseStream(System.IO.Stream stream) {
        _baseStream = stream;
    }
    public override bool CanRead {
		get {
			return GetBaseStream().CanRead;
        }
    }
    public override bool CanSeek {
		get {
			return GetBaseStream().CanSeek;
        }
    }
    public override bool CanWrite {
		get {
			return GetBaseStream().CanWrite;
        }
    }
    public override void Flush() {
        GetBaseStream().Flush();
    }
    public override long Length {
		get {
			return GetBaseStream().Length;
        }
    }
    public override long Position {
		get {
			return GetBaseStream().Position;
        }
		set {
			GetBaseStream().Position = value;
        }
    }
    private byte Transform(byte value, long position) {
        // The mask is the low 8 bits of key OR position. Key 0x10 at position 3 gives 0x13, so
        // identical data is stored differently at different offsets.
        byte mask = (byte)((uint)_key | position);
        return (byte)(value ^ mask);
    }
    public override void Write(byte[] buffer, int offset, int count) {
        // Encodes a copy, so the caller's buffer is left unchanged.
        byte[] encoded = new byte[count];
        System.Buffer.BlockCopy(buffer, offset, encoded, 0, count);
        // Position is read before the write, so byte i is masked with position + i. This needs a
        // base stream that supports Position.
        long position = Position;
        for (int i = 0; i < count; i++) {
            encoded[i] = Transform(encoded[i], position + i);
        }
        GetBaseStream().Write(encoded, 0, count);
    }
    public override int Read(byte[] buffer, int offset, int count) {
        // Position is taken before the base read advances it, so each decoded byte is paired with
        // the offset it was written at.
        long position = Position;
        byte[] encoded = new byte[count];
        // Only the bytes actually read are decoded. After a short read, the rest of buffer is left
        // untouched.
        int read = GetBaseStream().Read(encoded, 0, count);
        for (int i = 0; i < read; i++) {
            buffer[i + offset] = Transform(encoded[i], position + i);
        }
        return read;
    }
    public override long Seek(long offset, System.IO.SeekOrigin origin) {
        return GetBaseStream().Seek(offset, origin);
    }
    public override void SetLength(long value) {
        GetBaseStream().SetLength(value);
    }
}
