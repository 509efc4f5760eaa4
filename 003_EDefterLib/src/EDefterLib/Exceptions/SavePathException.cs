/*
 * A serializable exception type whose constructors pass message, formatted text or inner exception
 * unchanged to System.Exception, adding no data of its own.
 */
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.Exceptions
{
    [Serializable]
    [ComVisible(false)]
    public class SavePathException : Exception
    {
        public SavePathException()
        {
        }

        public SavePathException(string message)
            : base(message)
        {
        }

        public SavePathException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public SavePathException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public SavePathException(string format, Exception innerException, params object[] args)
            : base(string.Format(format, args), innerException)
        {
        }

        /// <summary>
        /// Used by binary deserialisation to restore the message and inner exception saved by the
        /// base class; being protected, it is reachable only from the runtime and subclasses.
        /// </summary>
        protected SavePathException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
