// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.IRegionManager.
namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }
}
