// Replacement for Prism 4.1's Microsoft.Practices.Prism.Modularity.InitializationMode.
namespace Microsoft.Practices.Prism.Modularity
{
    public enum InitializationMode
    {
        /// <summary>
        /// Initialized when the module manager runs, at startup.
        /// </summary>
        WhenAvailable,

        /// <summary>
        /// Initialized only when the module manager is asked to load it.
        /// </summary>
        OnDemand
    }
}
