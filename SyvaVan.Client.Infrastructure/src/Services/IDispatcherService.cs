/*
 * Sends typed requests, CustomRequest subclasses answered by CustomResponse subclasses, either
 * synchronously, through callbacks or one-way, and invalidates caches by name.
 */
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;

namespace SyvaVan.Client.Infrastructure.Services {
    public interface IDispatcherService {
        void Invalidate(string cacheName);

        /// <summary>
        /// In the synchronous form the response is the return value; the other overloads pass it to
        /// a callback instead.
        /// </summary>
        TResponse DispatchRequest<TRequest, TResponse>(TRequest request)
            where TRequest : CustomRequest
            where TResponse : CustomResponse;

        void DispatchRequest<TRequest, TResponse>(TRequest request, System.Action<TResponse> callback)
            where TRequest : CustomRequest
            where TResponse : CustomResponse;

        /// <summary>
        /// isBackgroundTask marks the call as background work; the next overload adds a failure
        /// callback that takes no arguments.
        /// </summary>
        void DispatchRequest<TRequest, TResponse>(bool isBackgroundTask, TRequest request, System.Action<TResponse> callback)
            where TRequest : CustomRequest
            where TResponse : CustomResponse;

        void DispatchRequest<TRequest, TResponse>(bool isBackgroundTask, TRequest request, System.Action<TResponse> callback, System.Action failureCallback)
            where TRequest : CustomRequest
            where TResponse : CustomResponse;

        /// <summary>
        /// One-way requests have no response type and no callback.
        /// </summary>
        void DispatchRequestOneWay<TRequest>(TRequest request)
            where TRequest : OneWayCustomRequest;
    }
}
