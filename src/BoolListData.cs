/*
 * Holds a version number and a list of boolean flags and converts them to and from bytes through
 * BinaryWriter and BinaryReader. The layout is a 32-bit version, then a 32-bit count, then one
 * byte per flag.
 */
using System.IO;
using Svelto.DataStructures;

internal sealed class BoolListData : SerializableData
{
    int version;
    FasterList<bool> flags;
    
    public BoolListData(int a, FasterList<bool> b)
    {
        this.SetVersion(a);
        this.SetFlags(b);
    }
    
    public BoolListData(byte[] a) 
    	: base(a)
    {
    }
    
    public int GetVersion()
    {
        return this.version;
    }
    
    void SetVersion(int value)
    {
        this.version = value;
    }
    
    public FasterList<bool> GetFlags()
    {
        return this.flags;
    }
    
    void SetFlags(FasterList<bool> b)
    {
        this.flags = b;
    }
    
    public override byte[] Serialize()
    {
        MemoryStream memoryStream = new MemoryStream();

        try
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            
			try
			{
				// With version 3 and two flags the output is 4 + 4 + 2 = 10 bytes.
				binaryWriter.Write(this.GetVersion());
			
				binaryWriter.Write(this.GetFlags().Count);
			
				for (int i = 0; i < this.GetFlags().Count; i++)
				{
				    binaryWriter.Write(this.GetFlags()[i]);
				}

				// The array is taken before the writer and stream are disposed in the finally
				// blocks.
				return memoryStream.ToArray();
			}
			finally
			{
				((System.IDisposable)binaryWriter).Dispose();
			}
        }
        finally
        {
            memoryStream.Dispose();
        }
    }
    
    public override void Deserialize(byte[] data)
    {
        // A fresh list replaces any earlier flags, so deserializing twice does not append to old
        // entries.
        this.SetFlags(new FasterList<bool>());

        MemoryStream memoryStream = new MemoryStream(data);
        
		try
		{
		    BinaryReader binaryReader = new BinaryReader(memoryStream);
		
			try
			{
				this.SetVersion(binaryReader.ReadInt32());

				int num = binaryReader.ReadInt32();

				// Data shorter than the count promises makes ReadBoolean throw
				// EndOfStreamException, leaving a partly filled list.
				for (int i = 0; i < num; i++)
				{
				    this.GetFlags().Add(binaryReader.ReadBoolean());
				}
			}
			finally
			{
				((System.IDisposable)binaryReader).Dispose();
			}
		}
		finally
		{
			memoryStream.Dispose();
		}
    }
}
