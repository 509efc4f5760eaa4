/*
 * A distinct exception type with the standard set of forwarding constructors and no added members,
 * letting handlers catch this case by type alone.
 */
using System;

namespace EDefterLib.Exceptions
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class UniqueIdException : System.Exception
    {
        public UniqueIdException()
        {
        }

        public UniqueIdException(string message)
            : base(message)
        {
        }

        public UniqueIdException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public UniqueIdException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The format comes first, the inner exception second, and the values last; the message is
        /// formatted before the base constructor stores it.
        /// </summary>
        public UniqueIdException(string format, Exception innerException, params object[] args)
            : base(string.Format(format, args), innerException)
        {
        }

        protected UniqueIdException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
