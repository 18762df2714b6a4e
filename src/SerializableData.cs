/// <summary>
/// Base for byte-array data. The byte[] constructor runs the virtual Deserialize, and the default
/// Serialize returns one zero byte.
/// </summary>
internal class SerializableData
{
    public int SequenceId;

    public SerializableData()
    {
    }

    public SerializableData(byte[] data)
    {
        Deserialize(data);
    }

    public virtual byte[] Serialize()
    {
        return new byte[1];
    }

    public virtual void Deserialize(byte[] data)
    {
    }
}
