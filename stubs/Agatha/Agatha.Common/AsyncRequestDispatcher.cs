// Replacement for Agatha.Common's asynchronous request dispatcher (Agatha is served by no
// registry): collects requests, sends them together and reports either the answers or the first
// fault. It completes on the calling thread, before ProcessRequests returns.
using System;
using System.Collections.Generic;
using System.Linq;
using Agatha.Common.Caching;

namespace Agatha.Common
{
    public interface IAsyncRequestDispatcher
    {
        void Add(Request request);

        void ProcessRequests(Action<ReceivedResponses> receivedResponsesDelegate, Action<ExceptionInfo, ExceptionType> exceptionAndTypeOccuredDelegate);
    }

    public class AsyncRequestDispatcher : IAsyncRequestDispatcher
    {
        private readonly IRequestProcessor _requestProcessor;
        private readonly ICacheManager _cacheManager;
        private readonly List<Request> _requests = new List<Request>();

        public AsyncRequestDispatcher(IRequestProcessor requestProcessor, ICacheManager cacheManager)
        {
            _requestProcessor = requestProcessor;
            _cacheManager = cacheManager;
        }

        public virtual void Add(Request request)
        {
            _requests.Add(request);
        }

        /// <summary>
        /// Sends the added requests (cached answers are taken from the client response cache). When
        /// any answer has an ExceptionType other than None, or sending throws (reported as
        /// ExceptionType.Unknown), only the exception delegate is called, with that fault;
        /// otherwise the responses delegate gets every answer.
        /// </summary>
        public virtual void ProcessRequests(Action<ReceivedResponses> receivedResponsesDelegate, Action<ExceptionInfo, ExceptionType> exceptionAndTypeOccuredDelegate)
        {
            Request[] requests = _requests.ToArray();
            _requests.Clear();

            Response[] responses;
            try
            {
                BeforeSendingRequests(requests);

                // The awaited types are named only when the answers are read, so none travels here.
                responses = RequestSending.Send(_requestProcessor, _cacheManager, requests, new Type[requests.Length]);
            }
            catch (Exception ex)
            {
                exceptionAndTypeOccuredDelegate(new ExceptionInfo(ex), ExceptionType.Unknown);
                return;
            }

            Response failed = responses.FirstOrDefault(r => r != null && r.ExceptionType != ExceptionType.None);
            if (failed != null)
            {
                exceptionAndTypeOccuredDelegate(failed.Exception, failed.ExceptionType);
            }
            else
            {
                receivedResponsesDelegate(new ReceivedResponses(responses));
            }
        }

        /// <summary>
        /// Called with the requests about to be sent.
        /// </summary>
        protected virtual void BeforeSendingRequests(IEnumerable<Request> requestsToProcess)
        {
        }
    }

    /// <summary>
    /// The answers to one batch of requests, read by the response type the caller awaits.
    /// </summary>
    public class ReceivedResponses
    {
        private readonly Response[] _responses;

        public ReceivedResponses(Response[] responses)
        {
            _responses = responses;
        }

        /// <summary>
        /// The answer of type TResponse; when there is none, the first empty answer, as a new
        /// TResponse.
        /// </summary>
        public TResponse Get<TResponse>() where TResponse : Response
        {
            TResponse response = _responses.OfType<TResponse>().FirstOrDefault();
            if (response != null)
            {
                return response;
            }

            if (!_responses.Contains(null))
            {
                throw new InvalidOperationException(string.Format("No response of type {0} was received.", typeof(TResponse)));
            }

            return RequestSending.NewEmpty<TResponse>();
        }
    }
}
