/* Stand-in for PlayerIO's error: an exception that carries the kind of failure the server
   reported. */
using System;

namespace PlayerIOClient
{
    public enum ErrorCode
    {
        UnknownGame,
        UnknownConnection,
        InvalidAuth,
        InvalidArgument
    }

    public class PlayerIOError : Exception
    {
        readonly ErrorCode errorCode;

        public PlayerIOError(ErrorCode errorCode, string message)
            : base(message)
        {
            this.errorCode = errorCode;
        }

        public ErrorCode ErrorCode
        {
            get { return errorCode; }
        }

        public override string ToString()
        {
            return "PlayerIOError[" + errorCode + "]: " + Message;
        }
    }
}
