// Replacement for Agatha.Common's synchronous request dispatcher (Agatha is served by no
// registry): sends a request to the request processor and returns the answer as the awaited type.
using System;
using System.Collections.Generic;
using Agatha.Common.Caching;

namespace Agatha.Common
{
    public interface IRequestDispatcher
    {
        TResponse Get<TResponse>(Request request) where TResponse : Response;

        void Send(params OneWayRequest[] oneWayRequests);
    }

    public class RequestDispatcher : IRequestDispatcher
    {
        private readonly IRequestProcessor _requestProcessor;
        private readonly ICacheManager _cacheManager;

        public RequestDispatcher(IRequestProcessor requestProcessor, ICacheManager cacheManager)
        {
            _requestProcessor = requestProcessor;
            _cacheManager = cacheManager;
        }

        /// <summary>
        /// Sends the request, or answers it from the client response cache, and returns the answer
        /// (which may carry a fault in its ExceptionType and Exception). An exception thrown on the
        /// way to the processor propagates.
        /// </summary>
        public virtual TResponse Get<TResponse>(Request request) where TResponse : Response
        {
            Request[] requests = { request };

            BeforeSendingRequests(requests);

            Response[] responses = RequestSending.Send(_requestProcessor, _cacheManager, requests, new[] { typeof(TResponse) });
            return RequestSending.AsResponse<TResponse>(responses[0], request);
        }

        public virtual void Send(params OneWayRequest[] oneWayRequests)
        {
            _requestProcessor.ProcessOneWayRequests(oneWayRequests);
        }

        /// <summary>
        /// Called with the requests about to be sent.
        /// </summary>
        protected virtual void BeforeSendingRequests(IEnumerable<Request> requestsToProcess)
        {
        }
    }
}
