/*
 * Declares generic request dispatch, which returns the response directly from the call, and
 * invalidation of a cache chosen by name.
 */
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;

namespace SyvaVan.Client.Infrastructure.Services
{
    public interface ISyncDispatcherService
    {
        void Invalidate(string cacheName);

        TResponse DispatchRequest<TRequest, TResponse>(TRequest request)
            where TRequest : CustomRequest
            where TResponse : CustomResponse;
    }
}
