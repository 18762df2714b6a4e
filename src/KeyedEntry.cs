/// <summary>
/// Holds a fixed payload beside a mutable integer key; Equals and both operators funnel into
/// HasSameKey, and the payload plays no part in comparison.
/// </summary>
internal sealed class KeyedEntry {
    private readonly Payload payload;
    private int key;

    public KeyedEntry(int key, Payload payload) {
        this.key = key;
        this.payload = payload;
    }
    
    public Payload GetPayload() {
        return this.payload;
    }

    public int GetKey() {
        return this.key;
    }

    /// <summary>
    /// A new key changes the hash, so an entry already inside a hash-keyed collection is no longer
    /// found under its old bucket.
    /// </summary>
    public void SetKey(int key) {
        this.key = key;
    }

    public override bool Equals(object other) {
        if (other is KeyedEntry) {
            return this.HasSameKey((KeyedEntry)other);
        }
        return false;
    }

    public bool HasSameKey(KeyedEntry other) {
        if (ReferenceEquals(other, null)) {
            return false;
        }
        return other.key == this.key;
    }

    public static bool operator ==(KeyedEntry left, KeyedEntry right) {
        // Two nulls compare equal; a non-null left defers to HasSameKey, which returns false for a
        // null right.
        if (ReferenceEquals(left, null)) {
            return ReferenceEquals(right, null);
        }
        return left.HasSameKey(right);
    }

    public static bool operator !=(KeyedEntry left, KeyedEntry right) {
        return !(left == right);
    }

    public override int GetHashCode() {
        return this.key.GetHashCode();
    }

    public override string ToString() {
        return this.key.ToString();
    }
}
