/*
 * Writes timestamped log lines to the standard console through one shared StringBuilder. Each
 * method takes the time elapsed since the process started and splices it into the builder at index
 * 1. It then cuts the builder to a fixed length and appends a level tag, the message and a newline
 * before printing the whole builder. The builder is static and is truncated before each append, so
 * the text of the previous call is dropped rather than piling up.
 */
using System;
using System.Text;

namespace Utility
{
   public static class Console
   {
      /// <summary>
      /// The first character of this seed text stays at the front of every line, because the time
      /// is always inserted at index 1.
      /// </summary>
      private static StringBuilder builder = new StringBuilder(StringResolver.ResolveString(85319384));

      /// <summary>
      /// Logs a standard debug message
      /// with timestamp
      /// </summary>
      /// <param name="contents"></param>
      public static void Log(object contents)
      {
         // Formats the object with ToString, so a null argument throws before anything is logged.
         Log( contents.ToString() );
      }

      /// <summary>
      /// Logs a standard debug message
      /// with timestamp
      /// </summary>
      /// <param name="contents"></param>
      public static void Log(string contents)
      {
         // Elapsed time as a TimeSpan string, for example 00:01:05.1234567 one minute and five
         // seconds after launch.
         string time = ( System.DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime ).ToString();
         builder.Insert(1, time);

         // With a 16-character time the builder is cut to 12 characters: the seed character plus
         // the first 11 time characters, so 00:01:05.1234567 shows as 00:01:05.12.
         builder.Length = time.Length - 4; //4 is length - standard format resultant is "00:00:00.0000000"
         builder.Append( " Log: " ).AppendLine( contents );
         
         System.Console.WriteLine( builder );
      }

      /// <summary>
      /// Logs a warning debug message
      /// with timestamp
      /// </summary>
      /// <param name="contents"></param>
      public static void LogWarning(object contents)
      {
         LogWarning( contents.ToString() );
      }

      /// <summary>
      /// Logs a warning debug message
      /// with timestamp
      /// </summary>
      /// <param name="contents"></param>
      public static void LogWarning(string contents)
      {
         string time = ( DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime ).ToString();
         builder.Insert(1, time);

         builder.Length = time.Length - 4; //4 is length - standard format resultant is "00:00:00.0000000"
         builder.Append( " Warning: " ).AppendLine( contents );
         
         System.Console.WriteLine( builder );
      }

      /// <summary>
      /// Logs an exception to console
      /// </summary>
      /// <param name="ex"></param>
      public static void LogError(System.Exception ex)
      {
         string time = ( DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime ).ToString();
         builder.Insert(1, time);

         builder.Length = time.Length - 4; //4 is length - standard format resultant is "00:00:00.0000000"
         // Exceptions log the message and then the stack trace on separate lines.
         builder.Append( " Error: " ).AppendLine( ex.Message ).AppendLine( ex.StackTrace );
         
         System.Console.WriteLine( builder );
      }

      /// <summary>
      /// Logs an error message
      /// with timestamp
      /// </summary>
      /// <param name="contents"></param>
      public static void LogError(string contents)
      {
         string time = ( DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime ).ToString();
         builder.Insert(1, time);

         builder.Length = time.Length - 4; //4 is length - standard format resultant is "00:00:00.0000000"
         builder.Append( " Error: " ).AppendLine( contents );
         
         System.Console.WriteLine( builder );
      }

      /// <summary>
      /// Logs a system message
      /// with timestamp
      /// </summary>
      /// <param name="contents"></param>
      public static void SystemLog(string contents)
      {
         string time = ( DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime ).ToString();
         builder.Insert(1, time);

         builder.Length = time.Length - 4; //4 is length - standard format resultant is "00:00:00.0000000"
         // System messages carry no level tag, only the truncated time and the text.
         builder.Append( "" ).AppendLine( contents );
         
         System.Console.WriteLine( builder );
      }
   }
}
