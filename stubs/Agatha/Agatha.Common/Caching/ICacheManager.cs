// Replacement for Agatha.Common.Caching (Agatha is served by no registry).
using System;

namespace Agatha.Common.Caching
{
    /// <summary>
    /// The client's response cache: answers kept per region, keyed by their request.
    /// </summary>
    public interface ICacheManager
    {
        /// <summary>
        /// True when an unexpired answer to an equal request is kept in the region; the answer may
        /// be null, the server's empty answer.
        /// </summary>
        bool TryGetCachedResponse(string region, Request request, out Response response);

        void StoreInCache(string region, Request request, Response response, TimeSpan expiration);

        /// <summary>
        /// Empties one cache region.
        /// </summary>
        void Clear(string region);
    }
}
