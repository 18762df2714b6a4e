/*
 * Holds a text label with an enabled flag and turns them into bytes and back. The layout is an
 * Int32 length, the ASCII label bytes and one bool byte, and Deserialize must read fields in the
 * order Serialize writes them.
 */
using System;
using System.Text;
using System.IO;

sealed class NamedFlagData : SerializableData
{
   public string label;
   public bool isEnabled;

   public NamedFlagData(Byte[] pBytes)
      : base(pBytes)
   { 
   }
   public NamedFlagData(string pLabel)
   {
      label = pLabel;
      isEnabled = false;
   }


   public NamedFlagData(string pLabel, bool pIsEnabled)
   {
      label = pLabel;
      isEnabled = pIsEnabled;
   }

   public override Byte[] Serialize()
   {
      MemoryStream stream = new MemoryStream();
      try
      {
         BinaryWriter writer = new BinaryWriter(stream);

         // write string field: label string
         writer.Write(label.Length);
         // The stored length is the character count, which matches the byte count only because
         // ASCII gives one byte per char; non-ASCII characters become '?'. "abc" gives 4 + 3 + 1 =
         // 8 bytes.
         writer.Write(System.Text.Encoding.ASCII.GetBytes(label));

         // write bool field: isEnabled
         writer.Write(isEnabled);

         Byte[] bytes = stream.ToArray();
         return bytes;
      }
      finally
      {
         stream.Close();
      }
   }

   public override void Deserialize(Byte[] pBytes)
   {
      MemoryStream stream = new MemoryStream(pBytes);
      try
      {
         BinaryReader reader = new BinaryReader(stream);

         // read string field: label
         int labelLength = reader.ReadInt32();
         // ReadBytes returns fewer bytes than asked if the input ends early.
         label = System.Text.Encoding.ASCII.GetString(reader.ReadBytes(labelLength));

         // read bool field: isEnabled
         isEnabled = reader.ReadBoolean();
      }
      finally
      {
         stream.Close();
      }
   }
}
