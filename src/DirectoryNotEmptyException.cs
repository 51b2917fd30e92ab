using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Represents an error caused by the fact that a directory is not empty.
    /// </summary>
    [Serializable]
    public class DirectoryNotEmptyException : NlsException
    {
        #region Constructors
        /// <overloads>
        /// Constructs a new instance.
        /// </overloads>
        /// <summary>
        /// Constructs a new blank instance.
        /// </summary>
        public DirectoryNotEmptyException()
            : base()
        {
        }

        /// <summary>
        /// Constructs a new instance with a causal exception.
        /// </summary>
        /// <param name="e">
        /// A <c>SystemException</c> encapsulating the causal error.
        /// </param>
        public DirectoryNotEmptyException(SystemException e)
            : base(e)
        {
        }

        /// <summary>
        /// Constructs a new instance with a causal NLS exception
        /// </summary>
        /// <param name="e">
        /// A <c>NlsException</c> encapsulating the causal NLS error.
        /// </param>
        public DirectoryNotEmptyException(NlsException e)
            : base(e)
        {
        }
        #endregion Constructors

        #region Serialization constructor
        /// <summary>
        /// Constructs a new instance using serialized data.
        /// </summary>
        /// <remarks>
        /// This constructor is required for the exception class to be serializable, 
        /// and should not be called directly.
        /// </remarks>
        /// <param name="info">
        /// A <c>SerializationInfo</c> object giving the serialized data.
        /// </param>
        /// <param name="context">
        /// A <c>StreamingContext</c> object providing contextual information.
        /// </param>
        protected DirectoryNotEmptyException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
        #endregion Serialization constructor

        #region Protected methods
        /// <summary>
        /// Creates a <c>NlsMessage</c> object for a specified message key.
        /// </summary>
        /// <param name="key">
        /// A string specifying the message key.
        /// </param>
        /// <returns>
        /// A <c>NlsMessage</c> object encapsulating the message resource with a
        /// specified key.
        /// </returns>
        protected override NlsMessage CreateNlsMessage(string key)
        {
            // No arguments are passed, so the message resource for this key must not contain
            // placeholders. This class has no fields, so its serialization needs no extra data.
            return new NlsMessage(key);
        }
        #endregion Protected methods
    }
}
