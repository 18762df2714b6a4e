/*
 * Exception whose message is always the error code, a dash, then the given text, with an optional
 * inner exception.
 */
using System;

public class ValidateEACException : Exception
{
   public static string CODE_ERROR = "EAC_VALIDATION_ERROR";
   public ValidateEACException(string exception) : base(CODE_ERROR + " - " + exception)
   {

   }

   public ValidateEACException(string exception, Exception e) : base (CODE_ERROR + " - " + exception, e)
   {

   }
}
