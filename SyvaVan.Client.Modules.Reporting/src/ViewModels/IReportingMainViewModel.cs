using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    /// <summary>
    /// The reporting main screen, as its view imports it.
    /// </summary>
    public interface IReportingMainViewModel : INavigationAwareViewModel
    {
    }
}
