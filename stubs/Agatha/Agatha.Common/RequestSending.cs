// Replacement for the part of Agatha.Common's dispatchers that sends requests (Agatha is served by
// no registry): answers from the client response cache where a request's type asks for it,
// the rest from the request processor, and turns an empty answer into the awaited response.
using System;
using System.Collections.Generic;
using System.Linq;
using Agatha.Common.Caching;

namespace Agatha.Common
{
    internal static class RequestSending
    {
        /// <summary>
        /// One answer per request, in order. Requests whose type carries
        /// EnableClientResponseCachingAttribute are answered from the cache when it holds an
        /// unexpired answer to an equal request; fresh answers without a fault are stored there.
        /// </summary>
        public static Response[] Send(IRequestProcessor requestProcessor, ICacheManager cacheManager, IList<Request> requests, IList<Type> responseTypes)
        {
            Response[] responses = new Response[requests.Count];
            List<int> toSend = new List<int>();

            for (int i = 0; i < requests.Count; i++)
            {
                EnableClientResponseCachingAttribute caching = GetCaching(requests[i]);
                Response cached;
                if (caching != null && cacheManager.TryGetCachedResponse(caching.Region, requests[i], out cached))
                {
                    responses[i] = cached;
                }
                else
                {
                    toSend.Add(i);
                }
            }

            if (toSend.Count == 0)
            {
                return responses;
            }

            Request[] sendRequests = new Request[toSend.Count];
            Type[] sendResponseTypes = new Type[toSend.Count];
            for (int j = 0; j < toSend.Count; j++)
            {
                sendRequests[j] = requests[toSend[j]];
                sendResponseTypes[j] = responseTypes[toSend[j]];
            }

            Response[] received = requestProcessor.Process(sendRequests, sendResponseTypes);
            if (received == null || received.Length != sendRequests.Length)
            {
                throw new InvalidOperationException(string.Format("The request processor answered {0} requests with {1} responses.", sendRequests.Length, received == null ? 0 : received.Length));
            }

            for (int j = 0; j < toSend.Count; j++)
            {
                responses[toSend[j]] = received[j];

                EnableClientResponseCachingAttribute caching = GetCaching(sendRequests[j]);
                if (caching != null && (received[j] == null || received[j].ExceptionType == ExceptionType.None))
                {
                    cacheManager.StoreInCache(caching.Region, sendRequests[j], received[j], caching.Expiration);
                }
            }

            return responses;
        }

        /// <summary>
        /// The answer as the awaited type: a null (empty) answer becomes a new TResponse.
        /// </summary>
        public static TResponse AsResponse<TResponse>(Response response, Request request) where TResponse : Response
        {
            if (response == null)
            {
                return NewEmpty<TResponse>();
            }

            TResponse typed = response as TResponse;
            if (typed == null)
            {
                throw new InvalidOperationException(string.Format("The answer to {0} is a {1}, not the awaited {2}.", request.GetType(), response.GetType(), typeof(TResponse)));
            }

            return typed;
        }

        /// <summary>
        /// A new empty response of the awaited type; where that type is abstract (a caller awaiting
        /// a search response of some rows), of the one response class that answers with it.
        /// </summary>
        public static TResponse NewEmpty<TResponse>() where TResponse : Response
        {
            Type type = typeof(TResponse);
            if (type.IsAbstract)
            {
                type = type.Assembly.GetTypes().Single(t => !t.IsAbstract && typeof(TResponse).IsAssignableFrom(t));
            }

            return (TResponse)Activator.CreateInstance(type);
        }

        private static EnableClientResponseCachingAttribute GetCaching(Request request)
        {
            return (EnableClientResponseCachingAttribute)Attribute.GetCustomAttribute(request.GetType(), typeof(EnableClientResponseCachingAttribute));
        }
    }
}
