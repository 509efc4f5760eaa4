/*
 * An exception type with no data of its own; every constructor forwards to System.Exception, so
 * Message and InnerException are the only information it carries.
 */
using System;

namespace EDefterLib.Exceptions
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class SignatureSettingsNotFoundException : System.Exception
    {
        public SignatureSettingsNotFoundException()
        {
        }

        public SignatureSettingsNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Because args is params, callers can pass the values inline; a format such as "{1}" given
        /// only one value throws FormatException before the exception exists.
        /// </summary>
        public SignatureSettingsNotFoundException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public SignatureSettingsNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public SignatureSettingsNotFoundException(string format, Exception innerException, params object[] args)
            : base(string.Format(format, args), innerException)
        {
        }

        protected SignatureSettingsNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
