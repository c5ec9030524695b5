/*
 * Sealed, serializable exception for a failed login attempt, adding no fields, so its message and
 * inner exception carry all detail.
 */
using System;
using System.Runtime.Serialization;

namespace SyvaVan.Common.Exceptions
{
    [Serializable]
    public sealed class LoginAttemptFailedException : Exception
    {
        public LoginAttemptFailedException()
        {
        }

        public LoginAttemptFailedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Serialization constructor; only base Exception state is restored from info.
        /// </summary>
        public LoginAttemptFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public LoginAttemptFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
