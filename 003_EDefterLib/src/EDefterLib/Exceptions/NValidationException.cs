/*
 * A separate exception type for catch filtering, with the standard constructor set, each passing
 * straight to System.Exception.
 */
using System;

namespace EDefterLib.Exceptions
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class NValidationException : System.Exception
    {
        public NValidationException()
        {
        }

        public NValidationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// A call with only one string binds to the single-string constructor rather than this one,
        /// so braces in plain text are not formatted there and cannot throw.
        /// </summary>
        public NValidationException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public NValidationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public NValidationException(string format, Exception innerException, params object[] args)
            : base(string.Format(format, args), innerException)
        {
        }

        protected NValidationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
