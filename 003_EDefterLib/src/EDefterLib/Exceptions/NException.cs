/*
 * A distinct exception type whose constructors only forward to System.Exception. It is marked
 * [Serializable], and the protected SerializationInfo constructor rebuilds it on deserialisation.
 */
using System;

namespace EDefterLib.Exceptions
{
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class NException : System.Exception
    {
        public NException()
        {
        }

        public NException(string message)
            : base(message)
        {
        }

        public NException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public NException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The argument order is format, then inner exception, then the values; for example, ("Row
        /// {0}", ex, 5) gives the message "Row 5" with ex as InnerException.
        /// </summary>
        public NException(string format, Exception innerException, params object[] args)
            : base(string.Format(format, args), innerException)
        {
        }

        protected NException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
