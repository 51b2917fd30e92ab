using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Represents an error caused by a corrupt EasyEXPERT database.
    /// </summary>
    [Serializable]
    public class CorruptDatabaseException : DatabaseInspectionException
    {
        #region Member fields
        /// <summary>
        /// The cause text. It becomes the second message argument, after the path.
        /// </summary>
        private string reason;
        #endregion Member fields

        #region Constructor
        /// <overloads>
        /// Constructs a new instance.
        /// </overloads>
        /// <summary>
        /// Constructs a new instance with specified database path, and exception for 
        /// the cause.
        /// </summary>
        /// <param name="path">
        /// A string giving the absolute path to the corrupt database.
        /// </param>
        /// <param name="e">
        /// A <c>SystemException</c> giving the cause of the corruption.
        /// </param>
        public CorruptDatabaseException(string path, SystemException e)
            : base(path, e)
        {
            // Only the message text is kept here, and the exception itself goes to the base class.
            // e must not be null, because its Message is read.
            reason = e.Message;
        }

        /// <summary>
        /// Constructs a new instance with specified database path, and exception for 
        /// the cause.
        /// </summary>
        /// <param name="path">
        /// A string giving the absolute path to the corrupt database.
        /// </param>
        /// <param name="e">
        /// An <c>NlsException</c> giving the cause of the corruption.
        /// </param>
        public CorruptDatabaseException(string path, NlsException e)
            : base(path, e)
        {
            // Same rule: e must not be null, because its Message is read.
            reason = e.Message;
        }

        /// <summary>
        /// Constructs a new instance with specified database path, and exception for 
        /// the cause.
        /// </summary>
        /// <param name="path">
        /// A string giving the absolute path to the corrupt database.
        /// </param>
        /// <param name="reason">
        /// A string specifying the cause of the corruption.
        /// </param>
        public CorruptDatabaseException(string path, string reason)
            : base(path)
        {
            // A null reason becomes empty. The constructors above take Message as it is.
            this.reason = (reason != null) ? reason : String.Empty;
        }
        #endregion Constructor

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
        protected CorruptDatabaseException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // Read with the same qualified key that GetObjectData writes.
            reason = info.GetString(Qualify("reason"));
        }
        #endregion Serialization constructor

        #region Public methods
        /// <summary>
        /// The reason is added after the path data written by the base class.
        /// </summary>
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(Qualify("reason"), reason);
        }
        #endregion Public methods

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
            // Argument 0 is the path from the base class and argument 1 is the reason. Example:
            // path "D:\db" with reason "bad header" gives { "D:\db", "bad header" }. Message
            // resources must use placeholders in that order.
            return new NlsMessage(key, new object[] { Path, reason });
        }
        #endregion Protected methods
    }
}
