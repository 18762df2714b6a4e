using System;
using System.IO;

sealed class PlayerRecordData : SerializableData
{
   private int mSlotIndex;
   private uint mChecksum;

   public PlayerRecordData(int pSlotIndex, uint pChecksum)
   {
      SetSlotIndex(pSlotIndex);
      SetChecksum(pChecksum);
   }

   public PlayerRecordData(Byte[] pBytes)
      : base(pBytes)
   { 
   }

   public int GetSlotIndex()
   {
      return mSlotIndex;
   }

   private void SetSlotIndex(int pSlotIndex)
   {
      mSlotIndex = pSlotIndex;
   }

   public uint GetChecksum()
   {
      return mChecksum;
   }

   private void SetChecksum(uint pChecksum)
   {
      mChecksum = pChecksum;
   }

   // When reading we should mirror the format that we wrote in serialization
   public override Byte[] Serialize()
   {
      MemoryStream stream = new MemoryStream();
      try
      {
         BinaryWriter writer = new BinaryWriter(stream);

         // write integer field: slot index
         writer.Write(Convert.ToByte(GetSlotIndex()));
         
         // write unsigned integer field: checksum
         writer.Write(GetChecksum());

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

         // read integer field: slot index
         SetSlotIndex(Convert.ToInt32(reader.ReadByte()));
         
         // read unsigned integer field: checksum
         SetChecksum(reader.ReadUInt32());
      }
      finally
      {
         stream.Close();
      }
   }
}
