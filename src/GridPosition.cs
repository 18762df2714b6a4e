/*
 * Holds a two-dimensional grid coordinate and converts it to and from a two-byte binary form.
 */
using System.IO;

sealed class GridPosition : SerializableData
{
    int _x;
    int _y;
    
    public GridPosition(byte[] data) : base(data)
    {
    }

    public GridPosition(int x, int y)
    {
        SetPositionX(x);
        SetPositionY(y);
    }

    public int GetPositionX()
    {
        return _x;
    }

    void SetPositionX(int value)
    {
        _x = value;
    }

    public int GetPositionY()
    {
        return _y;
    }

    void SetPositionY(int value)
    {
        _y = value;
    }
    
    /// <summary>
    /// Writes each coordinate as one signed byte, X first and then Y. Values must lie in -128..127
    /// to survive a round trip; for example, 200 is written as byte 200 and read back as -56.
    /// </summary>
    public override byte[] Serialize()
    {
        using (var memoryStream = new MemoryStream())
        {
            using (var binaryWriter = new BinaryWriter(memoryStream))
            {
                binaryWriter.Write((sbyte)GetPositionX());
                binaryWriter.Write((sbyte)GetPositionY());

                return memoryStream.ToArray();
            }
        }
    }

    public override void Deserialize( byte[] data )
    {
        using (var memoryStream = new MemoryStream(data))
        {
            using (var binaryReader = new BinaryReader(memoryStream))
            {
                // ReadByte returns 0..255, and the sbyte cast turns it back into the signed value.
                // For example, 255 becomes -1.
                SetPositionX((sbyte)binaryReader.ReadByte());
                SetPositionY((sbyte)binaryReader.ReadByte());
            }
        }
    }
}
