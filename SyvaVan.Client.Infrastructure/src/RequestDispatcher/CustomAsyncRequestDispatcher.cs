namespace SyvaVan.Client.Infrastructure.RequestDispatcher
{
    using Agatha.Common;
    using Agatha.Common.Caching;

    /// <summary>
    /// The asynchronous Agatha dispatcher that DispatcherService resolves for each callback
    /// request; one instance serves one batch and is released afterwards.
    /// </summary>
    public sealed class CustomAsyncRequestDispatcher : AsyncRequestDispatcher
    {
        public CustomAsyncRequestDispatcher(IRequestProcessor requestProcessor, ICacheManager cacheManager)
            : base(requestProcessor, cacheManager)
        {
        }
    }
}
