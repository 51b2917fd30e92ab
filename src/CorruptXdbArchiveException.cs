using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Represents an error caused by a corrupt XDB archive.
    /// </summary>
    [Serializable]
    public class CorruptXdbArchiveException : NlsException
    {
        #region Member fields
        /// <summary>
        /// The constructors replace a null path with an empty string.
        /// </summary>
        private string path;
        #endregion Member fields

        #region Constructor
        /// <overloads>
        /// Constructs a new instance.
        /// </overloads>
        /// <summary>
        /// Constructs a new instance with a specified archive path.
        /// </summary>
        /// <param name="path">
        /// A string giving the path to the XDB archive.
        /// </param>
        public CorruptXdbArchiveException(string path)
        {
            // Null becomes empty, so the message argument and the serialized value are strings
            // rather than null.
            this.path = (path != null) ? path : String.Empty;
        }

        /// <summary>
        /// Constructs a new instance with a specified archive path and an inner 
        /// exception.
        /// </summary>
        /// <param name="path">
        /// A string giving the path to the XDB archive.
        /// </param>
        /// <param name="e">
        /// A <c>SystemException</c> encapsulating the causal error.
        /// </param>
        public CorruptXdbArchiveException(string path, SystemException e)
            : base(e)
        {
            // Same null rule. The system cause goes to the base class.
            this.path = (path != null) ? path : String.Empty;
        }

        /// <summary>
        /// Constructs a new instance with a specified archive path and an inner NLS 
        /// exception.
        /// </summary>
        /// <param name="path">
        /// A string giving the path to the XDB archive.
        /// </param>
        /// <param name="e">
        /// An <c>NlsException</c> encapsulating the causal error.
        /// </param>
        public CorruptXdbArchiveException(string path, NlsException e)
            : base(e)
        {
            // Same null rule. The NLS cause goes to the base class.
            this.path = (path != null) ? path : String.Empty;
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
        protected CorruptXdbArchiveException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData. Both sides pass it through
            // Qualify.
            path = info.GetString(Qualify("path"));
        }
        #endregion Serialization constructor

        #region Public properties
        /// <summary>
        /// Gets the absolute path to the corrupt XDB archive.
        /// </summary>
        public string Path
        {
            get { return path; }
        }
        #endregion Public properties
        #region Public methods
        /// <summary>
        /// The path is stored after the base data, under the qualified key that the serialization
        /// constructor reads.
        /// </summary>
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(Qualify("path"), path);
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
            // The archive path is the only message argument, at index 0.
            return new NlsMessage(key, new object[] { path });
        }
        #endregion Protected methods
    }
}
