// Replacement for Agatha.Common's message types (Agatha is served by no registry):
// the request and response bases and the fault description a response carries.
using System;

namespace Agatha.Common
{
    [Serializable]
    public abstract class Request
    {
    }

    [Serializable]
    public abstract class OneWayRequest
    {
    }

    [Serializable]
    public abstract class Response
    {
        public ExceptionInfo Exception { get; set; }

        public ExceptionType ExceptionType { get; set; }
    }

    public enum ExceptionType
    {
        None,
        Business,
        Security,
        EarlierFailed,
        Processing,
        Unknown
    }

    /// <summary>
    /// A fault as it travels back to the client: the exception's type name, message and fault code.
    /// </summary>
    [Serializable]
    public class ExceptionInfo
    {
        public ExceptionInfo()
        {
        }

        public ExceptionInfo(Exception exception)
        {
            Message = exception.Message;
            Type = exception.GetType().ToString();
            StackTrace = exception.StackTrace;
            if (exception.InnerException != null)
            {
                InnerException = new ExceptionInfo(exception.InnerException);
            }
        }

        public string Message { get; set; }

        public string Type { get; set; }

        public string StackTrace { get; set; }

        public string FaultCode { get; set; }

        public ExceptionInfo InnerException { get; set; }

        public override string ToString()
        {
            string text = Type + ": " + Message;
            if (InnerException != null)
            {
                text += " ---> " + InnerException;
            }
            return StackTrace == null ? text : text + Environment.NewLine + StackTrace;
        }
    }

    /// <summary>
    /// Marks a request whose response the client keeps in the named cache region for the given time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class EnableClientResponseCachingAttribute : Attribute
    {
        public string Region { get; set; }

        public int Hours { get; set; }

        public int Minutes { get; set; }

        public int Seconds { get; set; }

        public TimeSpan Expiration
        {
            get { return new TimeSpan(Hours, Minutes, Seconds); }
        }
    }

    /// <summary>
    /// Id, description and active flag of one entry of a lookup list.
    /// </summary>
    [Serializable]
    public class ForeignKeyItem
    {
        public ForeignKeyItem(Guid id, string description, bool isActive)
        {
            Id = id;
            Description = description;
            IsActive = isActive;
        }

        public Guid Id { get; set; }

        public string Description { get; set; }

        public bool IsActive { get; set; }
    }
}
