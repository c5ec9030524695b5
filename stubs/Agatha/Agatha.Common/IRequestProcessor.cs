// Replacement for Agatha.Common's request processor role (Agatha is served by no registry):
// where the client's dispatchers send requests; the server side implements it.
using System;

namespace Agatha.Common
{
    public interface IRequestProcessor
    {
        /// <summary>
        /// Answers each request with one response, in order. responseTypes[i] is the response
        /// type the caller awaits for requests[i], or null when the caller names it only after the
        /// answers have arrived (the asynchronous dispatcher); for such a request a null answer means
        /// ExceptionType.None with nothing in it, and the caller is given a new response of its type.
        /// </summary>
        Response[] Process(Request[] requests, Type[] responseTypes);

        void ProcessOneWayRequests(OneWayRequest[] requests);
    }
}
