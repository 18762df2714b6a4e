using System;

namespace DesignByContract
{	
    /// <summary>
    /// Thrown when an assertion has failed in design-by-contract code.
    /// </summary>
    public class AssertionException : DesignByContractException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="AssertionException"/> class.
        /// </summary>
        /// <remarks>Call this version of the constructor when there is no message for the exception.</remarks>
        public AssertionException() : base()
        {
        } 


        /// <summary>
        /// Creates a new instance of the <see cref="AssertionException"/> class with the given message.
        /// </summary>
        /// <param name="message">Message to display explaining exception.</param>
        public AssertionException(string message) : base(message)
        {
        }


        /// <summary>
        /// Creates a new instance of the <see cref="AssertionException"/> class with the given message and specific exception.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="innerException">The inner exception that generated this exception.</param>
        public AssertionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    
    /// <summary>
    /// The base class for all design-by-contract exceptions.  
    /// </summary>
    public class DesignByContractException : ApplicationException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="DesignByContractException"/> class.
        /// </summary>
        protected DesignByContractException() : base()
        {
        }


        /// <summary>
        /// Creates a new instance of the <see cref="DesignByContractException"/> class with the given message.
        /// </summary>
        /// <param name="message">The message to display.</param>
        protected DesignByContractException(string message) : base(message)
        {
        }


        /// <summary>
        /// Creates a new instance of the <see cref="DesignByContractException"/> class with the given message and specific exception.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="innerException">The inner exception that generated this exception.</param>
        protected DesignByContractException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

   
    /// <summary>
    /// Thrown when a design-by-contract class invariant failure occurs.
    /// </summary>
    public class InvariantException : DesignByContractException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="InvariantException"/> class.
        /// </summary>
        public InvariantException() : base()
        {
        }


        /// <summary>
        /// Creates a new instance of the <see cref="InvariantException"/> class with the given message.
        /// </summary>
        /// <param name="message">The message to display.</param>
        public InvariantException(string message) : base(message)
        {
        }


        /// <summary>
        /// Creates a new instance of the <see cref="InvariantException"/> class with the given message and specific exception.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="innerException">The inner exception that generated this exception.</param>
        public InvariantException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }


    /// <summary>
    /// Thrown when a design-by-contract postcondition has not been met.
    /// </summary>
    public class PostconditionException : DesignByContractException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="PostconditionException"/> class.
        /// </summary>
        public PostconditionException() : base()
        {
        }


        /// <summary>
        /// Creates a new instance of the <see cref="PostconditionException"/> class with the given message.
        /// </summary>
        /// <param name="message">The message to display.</param>
        public PostconditionException(string message) : base(message)
        {
        }


        /// <summary>
        /// Creates a new instance of the <see cref="PostconditionException"/> class with the given message and specific exception.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="innerException">The inner exception that generated this exception.</param>
        public PostconditionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }


    /// <summary>
    /// Thrown when a design-by-contract precondition has not been met.
    /// </summary>
    public class PreconditionException : DesignByContractException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="PreconditionException"/> class.
        /// </summary>
        public PreconditionException() : base()
        {
        }


        /// <summary>
        /// Creates a new instance of the <see cref="PreconditionException"/> class with the given message.
        /// </summary>
        /// <param name="message">The message to display.</param>
        public PreconditionException(string message) : base(message)
        {
        }


        /// <summary>
        /// Creates a new instance of the <see cref="PreconditionException"/> class with the given message and specific exception.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="innerException">The inner exception that generated this exception.</param>
        public PreconditionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
