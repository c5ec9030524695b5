// Replacement for Prism 4.1's Microsoft.Practices.Prism.Modularity.IModule.
namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>
    /// A module of the application; the module manager calls Initialize once, when it loads it.
    /// </summary>
    public interface IModule
    {
        void Initialize();
    }
}
