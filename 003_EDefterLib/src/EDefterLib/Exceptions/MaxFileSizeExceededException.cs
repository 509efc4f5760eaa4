/*
 * An exception that adds nothing to System.Exception beyond its own type, so callers can catch it
 * apart from other failures; every constructor forwards to the base.
 */
using System;

namespace EDefterLib.Exceptions
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class MaxFileSizeExceededException : System.Exception
    {
        public MaxFileSizeExceededException()
        {
        }

        public MaxFileSizeExceededException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The message is built with string.Format before the base call, so a placeholder with no
        /// matching argument throws FormatException here instead of creating this exception.
        /// </summary>
        public MaxFileSizeExceededException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public MaxFileSizeExceededException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public MaxFileSizeExceededException(string format, Exception innerException, params object[] args)
            : base(string.Format(format, args), innerException)
        {
        }

        protected MaxFileSizeExceededException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
