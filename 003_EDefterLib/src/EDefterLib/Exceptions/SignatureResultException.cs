/*
 * A serializable exception with no extra fields; its two format overloads call string.Format
 * before construction, so a malformed format string throws FormatException instead of this type.
 */
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.Exceptions
{
    [Serializable]
    [ComVisible(false)]
    public class SignatureResultException : Exception
    {
        public SignatureResultException()
        {
        }

        public SignatureResultException(string message)
            : base(message)
        {
        }

        public SignatureResultException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public SignatureResultException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Example: ("Code {0}: {1}", inner, 3, "x") produces the message "Code 3: x" and keeps
        /// inner as InnerException.
        /// </summary>
        public SignatureResultException(string format, Exception innerException, params object[] args)
            : base(string.Format(format, args), innerException)
        {
        }

        protected SignatureResultException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
