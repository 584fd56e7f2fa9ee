using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Common
{
    /// <summary>
    /// The exception that is thrown when an error is encountered while attempting
    /// to convert from SGML to XML
    /// </summary>
    [Serializable]
    public class SgmlParseException : System.Exception
    {
        /// <summary>
        /// Filled only from an Entity at construction or from serialized data; otherwise it stays
        /// null.
        /// </summary>
        string m_entityContext;

        /// <summary>
        /// Creates a parse exception
        /// </summary>
        public SgmlParseException():base() {}
        /// <summary>
        /// Creates a parse exception with a message
        /// </summary>
        public SgmlParseException(string message) : base(message) {}
        /// <summary>
        /// Creates a parse exception with a message and the current entity context
        /// </summary>
        public SgmlParseException(string message,Entity e) : base(message) 
        {
            // The context is read now, while the entity still points at the failing position; a
            // null entity leaves EntityContext null.
            if (e != null) m_entityContext = e.Context();
        }

        /// <summary>
        /// Creates a parse exception with a message and
        /// a reference to an inner exception
        /// </summary>
        public SgmlParseException(string message, Exception innerException) : base(message, innerException) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="SgmlParseException"/> class.
        /// </summary>
        /// <param name="streamInfo">The stream info.</param>
        /// <param name="streamCtx">The stream CTX.</param>
        protected SgmlParseException(SerializationInfo streamInfo, StreamingContext streamCtx) : base(streamInfo,streamCtx) 
        {
            // The key "entityContext" must match the one written in GetObjectData, or the value is
            // lost on deserialization.
            if (streamInfo != null) 
                m_entityContext = streamInfo.GetString("entityContext");
        }

        /// <summary>
        /// Gets a string representation of the file, line and character position in the
        /// input stream when the error occurred in the format &lt;filename&gt; ( &lt;line&gt; - &lt;char position&gt; ) : error text
        /// </summary>
        public string EntityContext
        {
            get { return m_entityContext; }
        }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand,SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Written before the base call so the extra field travels with the standard exception
            // data.
            info.AddValue("entityContext",m_entityContext);
            base.GetObjectData(info, context);
        }
    }
}
