// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.IRegionMemberLifetime.
namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A view or view model that says whether its view stays in the region once deactivated.
    /// </summary>
    public interface IRegionMemberLifetime
    {
        bool KeepAlive { get; }
    }
}
