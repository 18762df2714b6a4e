/*
 * Name and port pair with a compact binary form: one length byte, the ASCII name, then a two-byte
 * port.
 */
using UnityEngine;
using System.IO;
using System.Text;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using PlayerIOClient;

internal sealed class ServerInfoData : SerializableData
{
    public string Name = StringResolver.ResolveString(85303487);

    public int Port = 2500;

    public ServerInfoData(string a, int b)
    {
        Name = a;
        Port = b;
    }

    public ServerInfoData(byte[] a)
        : base(a)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            ASCIIEncoding ascii = new ASCIIEncoding();
            // The length is cast to a byte, so names must stay under 256 characters for the prefix
            // to match. Non-ASCII characters encode as '?'.
            memoryStream.WriteByte((byte)this.Name.Length);
            memoryStream.Write(ascii.GetBytes(this.Name), 0, this.Name.Length);
            // Writes the first two bytes of the int, which on little-endian platforms are the low
            // 16 bits. For example, 2500 gives C4 09, which ReadUInt16 reads back.
            memoryStream.Write(System.BitConverter.GetBytes(this.Port), 0, 2);
            return memoryStream.ToArray();
        }
    }

    public override void Deserialize(byte[] a)
    {
        using (MemoryStream memoryStream = new MemoryStream(a))
        {
            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
            {
                ASCIIEncoding ascii = new ASCIIEncoding();
                int count = binaryReader.ReadByte();
                this.Name = ascii.GetString(binaryReader.ReadBytes(count));
                this.Port = binaryReader.ReadUInt16();
            }
        }
    }
}
