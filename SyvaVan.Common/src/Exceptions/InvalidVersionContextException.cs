/*
 * Sealed, serializable exception for an invalid version context, adding no fields beyond
 * Exception, so its message and inner exception carry all detail.
 */
using System;
using System.Runtime.Serialization;

namespace SyvaVan.Common.Exceptions
{
    [Serializable]
    public sealed class InvalidVersionContextException : Exception
    {
        public InvalidVersionContextException()
        {
        }

        public InvalidVersionContextException(string message) : base(message)
        {
        }

        /// <summary>
        /// Serialization constructor; only base Exception state is restored from info.
        /// </summary>
        public InvalidVersionContextException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public InvalidVersionContextException(string message, Exception innerException) : base (message, innerException)
        {
        }
    }
}
