/*
 * Stand-in for the framework's ServiceBehaviour (Svelto.ServiceLayer): what a request tells the
 * code that shows a service error. It keeps the error code the request was made with, the reason
 * and server message set while it ran, the main action (usually retrying the request) with its
 * button text and an optional alternative action (cancel or quit) with its text. Failed records
 * the exception and hands the behaviour to the answer's failed callback. The time-out given to
 * the constructor is kept as given.
 */
using System;

namespace Svelto.ServiceLayer
{
    public class ServiceBehaviour
    {
        readonly Enum _errorCode;
        readonly int _timeOut;

        string _errorTitle;
        string _errorBody;

        public ServiceBehaviour(Enum errorCode)
        {
            _errorCode = errorCode;
        }

        public ServiceBehaviour(Enum errorCode, int timeOut)
        {
            _errorCode = errorCode;
            _timeOut = timeOut;
        }

        public ServiceBehaviour(Enum errorCode, string mainText, int timeOut)
        {
            _errorCode = errorCode;
            this.mainText = mainText;
            _timeOut = timeOut;
        }

        /// <summary>Why the request failed, one of the service's reason codes.</summary>
        public Enum reasonID { get; set; }

        /// <summary>The message the server sent with its error, if any.</summary>
        public string serverReason { get; set; }

        /// <summary>The exception behind the failure, as set or as Failed was given it.</summary>
        public Exception exceptionThrown { get; set; }

        /// <summary>The title shown for the error: as set, or else the error code's name.</summary>
        public virtual string errorTitle
        {
            get
            {
                if (_errorTitle != null)
                {
                    return _errorTitle;
                }

                return _errorCode != null ? _errorCode.ToString() : string.Empty;
            }
            set { _errorTitle = value; }
        }

        /// <summary>The text shown for the error: as set, or else the server's message, or else the exception's.</summary>
        public virtual string errorBody
        {
            get
            {
                if (_errorBody != null)
                {
                    return _errorBody;
                }

                if (string.IsNullOrEmpty(serverReason) == false)
                {
                    return serverReason;
                }

                return exceptionThrown != null ? exceptionThrown.Message : string.Empty;
            }
            set { _errorBody = value; }
        }

        public Action MainBehaviour { get; set; }

        public string mainText { get; set; }

        public Action Alternative { get; private set; }

        public string alternativeText { get; private set; }

        public void SetAlternativeBehaviourAsCancel(Action cancel, string text)
        {
            Alternative = cancel;
            alternativeText = text;
        }

        public void SetAlternativeBehaviourAsQuit(Action quit, string text)
        {
            Alternative = quit;
            alternativeText = text;
        }

        public void RemoveAlternativeBehaviour()
        {
            Alternative = null;
            alternativeText = null;
        }

        public void Failed(Exception exception, IServiceFailedAnswer answer, bool online)
        {
            exceptionThrown = exception;

            if (answer != null && answer.failed != null)
            {
                answer.failed(this);
            }
        }
    }
}
