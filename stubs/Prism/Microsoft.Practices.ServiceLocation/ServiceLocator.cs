// Replacement for Microsoft.Practices.ServiceLocation.ServiceLocator (Common Service Locator 1.x,
// shipped with Prism 4.1). The served CommonServiceLocator 2.0.5 keeps the provider and does the
// lookups; this class only gives it the namespace the SyvaVan code imports.
namespace Microsoft.Practices.ServiceLocation
{
    using CommonServiceLocator;

    public static class ServiceLocator
    {
        /// <summary>
        /// The locator returned by the provider set with SetLocatorProvider.
        /// </summary>
        public static IServiceLocator Current
        {
            get { return CommonServiceLocator.ServiceLocator.Current; }
        }

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(newProvider);
        }
    }
}
