/*
 * Sealed exception wrapping an Agatha ExceptionInfo, taking its Message as the exception message
 * and holding the object privately.
 */
using System;
using System.Runtime.Serialization;

using Agatha.Common;

namespace SyvaVan.Common.Exceptions
{
    [Serializable]
    public sealed class ResponseException : Exception
    {
        private readonly ExceptionInfo _exceptionInfo;

        /// <summary>
        /// exceptionInfo must not be null, since its Message is read before the body runs.
        /// </summary>
        public ResponseException(ExceptionInfo exceptionInfo) : base(exceptionInfo.Message)
        {
            _exceptionInfo = exceptionInfo;
        }

        /// <summary>
        /// _exceptionInfo is not read from info and stays null here.
        /// </summary>
        public ResponseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

    }
}
