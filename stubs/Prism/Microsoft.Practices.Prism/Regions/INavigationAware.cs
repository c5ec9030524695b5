// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.INavigationAware.
namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A view or view model (the view's DataContext) told about region navigation.
    /// </summary>
    public interface INavigationAware
    {
        /// <summary>
        /// Whether this existing view is the one to show for the navigation request; false makes
        /// the region create a new view.
        /// </summary>
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }
}
