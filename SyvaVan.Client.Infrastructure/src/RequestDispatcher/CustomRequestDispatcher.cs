namespace SyvaVan.Client.Infrastructure.RequestDispatcher
{
    using Agatha.Common;
    using Agatha.Common.Caching;

    /// <summary>
    /// The synchronous Agatha dispatcher that DispatcherService resolves for blocking and one-way
    /// requests; the caller stamps each request's context before it is handed over.
    /// </summary>
    public sealed class CustomRequestDispatcher : Agatha.Common.RequestDispatcher
    {
        public CustomRequestDispatcher(IRequestProcessor requestProcessor, ICacheManager cacheManager)
            : base(requestProcessor, cacheManager)
        {
        }
    }
}
