namespace SyvaVan.Client.Infrastructure.RequestDispatcher
{
    using Castle.DynamicProxy;

    /// <summary>
    /// Wraps the container that Agatha works through: every call on it (register, resolve,
    /// release) runs under one lock, since dispatchers are resolved and released from the UI
    /// thread and from response callbacks alike.
    /// </summary>
    public sealed class ContainerInterceptor : IInterceptor
    {
        private static readonly object SyncRoot = new object();

        public void Intercept(IInvocation invocation)
        {
            lock (SyncRoot)
            {
                invocation.Proceed();
            }
        }
    }
}
