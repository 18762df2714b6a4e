/*
 * Fixed-capacity ring buffer of frames, pre-filled with new T instances. Add overwrites the next
 * slot and wraps, while tracking the last written slot and a stored count capped at capacity. Time
 * queries scan every slot, pre-filled ones included.
 */
using System;
using System.Collections.Generic;

sealed class PlayerHistoryBuffer<T>  where T : PlayerHistoryFrame, new()
{
   private List<T> mHistory;
   private int mNextWriteIndex;
   private int mNumberOfElements;
   /// <summary>
   /// -1 until the first Add.
   /// </summary>
   private int mLatestAddedIndex=-1;

   public PlayerHistoryBuffer(int size)
   {
      // Pre-filling keeps every index below capacity valid from the start.
      mHistory = new List<T>(size);
      for (int i = 0; i < size; i++)
      {
         mHistory.Add(new T());
      }  
   }

   // Treat History as a ring buffer. Subsequent writes should wrap around.
   public void Add(T e)
   {
      // With capacity 3, adds go to slots 0, 1 and 2; a fourth overwrites 0, leaving last index 0,
      // write index 1 and count 3.
      mLatestAddedIndex = mNextWriteIndex;
      mHistory[mNextWriteIndex] = e;
      mNextWriteIndex += 1;
      if (mNextWriteIndex >= mHistory.Count)
      {
         mNextWriteIndex = 0;
      }

      // only increment the NumberOfElements when less than totalNr of the history.
      if (mNumberOfElements < mHistory.Count)
      {
         mNumberOfElements += 1;
      }
   }

   /// <summary>
   /// Every slot ends up holding the same instance, and the write index returns to where it
   /// started.
   /// </summary>
   public void Fill(T e)
   {
      for (int i = 0; i < mHistory.Count; i++)
      {
         Add(e);         
      }
   }

   public T GetFrame(int index)
   {
      // Indexes at or beyond capacity give null; a negative index throws.
      if (index < mHistory.Count)
      {
         return mHistory[index];
      }
      else
      {
         return null;
      }
   }

   public int GetCapacity()
   {
      return mHistory.Count;
   }

   public int GetStoredCount()
   {
      return mNumberOfElements;
   }

   public int GetLastIndex()
   {
      return mLatestAddedIndex;
   }

   public int GetWriteIndex()
   {
      return mNextWriteIndex;
   }

   public T[] GetFramesBetween(float beginTime, float endTime)
   {
      List<T> elements = new List<T>();

      // Results come back in slot order, not time order, once the buffer has wrapped; the range
      // includes beginTime and excludes endTime.
      for (int i = 0; i < mHistory.Count; i++)
      {
         T histElem = mHistory[i];
         if ((histElem.timeStamp >= beginTime) && (histElem.timeStamp < endTime))
         {
            elements.Add(histElem);
         }
      }

      return elements.ToArray();
   }
}
