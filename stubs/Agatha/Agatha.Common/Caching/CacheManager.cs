// Replacement for Agatha.Common.Caching's in-memory cache manager (Agatha is served by no
// registry): each region keeps answers keyed by request until they expire or the region is cleared.
using System;
using System.Collections.Generic;

namespace Agatha.Common.Caching
{
    public class CacheManager : ICacheManager
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, Dictionary<Request, CacheEntry>> _regions = new Dictionary<string, Dictionary<Request, CacheEntry>>();

        public bool TryGetCachedResponse(string region, Request request, out Response response)
        {
            response = null;

            lock (_lock)
            {
                Dictionary<Request, CacheEntry> entries;
                CacheEntry entry;
                if (!_regions.TryGetValue(region, out entries) || !entries.TryGetValue(request, out entry))
                {
                    return false;
                }

                if (entry.ExpiresAt <= DateTime.UtcNow)
                {
                    entries.Remove(request);
                    return false;
                }

                response = entry.Response;
                return true;
            }
        }

        public void StoreInCache(string region, Request request, Response response, TimeSpan expiration)
        {
            lock (_lock)
            {
                Dictionary<Request, CacheEntry> entries;
                if (!_regions.TryGetValue(region, out entries))
                {
                    entries = new Dictionary<Request, CacheEntry>(new RequestComparer());
                    _regions.Add(region, entries);
                }

                entries[request] = new CacheEntry { Response = response, ExpiresAt = DateTime.UtcNow.Add(expiration) };
            }
        }

        public void Clear(string region)
        {
            lock (_lock)
            {
                _regions.Remove(region);
            }
        }

        private sealed class CacheEntry
        {
            public Response Response;
            public DateTime ExpiresAt;
        }

        /// <summary>
        /// Requests are the same key when they are of one type and the request's own Equals says
        /// so (a request type without Equals only matches the very same instance).
        /// </summary>
        private sealed class RequestComparer : IEqualityComparer<Request>
        {
            public bool Equals(Request x, Request y)
            {
                return x.GetType() == y.GetType() && x.Equals(y);
            }

            public int GetHashCode(Request request)
            {
                return request.GetHashCode();
            }
        }
    }
}
