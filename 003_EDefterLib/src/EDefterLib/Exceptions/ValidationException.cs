/*
 * An exception carrying an extra ValidationResults property beside the usual message and inner
 * exception. No constructor fills that property, so it stays null unless the throwing code assigns
 * it before throwing.
 */
using System;

namespace EDefterLib.Exceptions
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ValidationException : System.Exception
    {
        /// <summary>
        /// Settable after construction; handlers should expect null whenever the thrower did not
        /// set it.
        /// </summary>
        public EDefterLib.utils.SchValidationResults ValidationResults { get; set; }

        public ValidationException()
        {

        }

        public ValidationException(string message)
            : base(message)
        {

        }

        public ValidationException(string format, params object[] args)
            : base(string.Format(format, args))
        {

        }

        public ValidationException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        public ValidationException(string format, Exception innerException, params object[] args)
            : base(string.Format(format, args), innerException)
        {

        }

        protected ValidationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }
    }
}
