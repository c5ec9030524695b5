using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The machine contents by cycle screen, as its view imports it.
    /// </summary>
    public interface IMachineContentsByCycleViewModel : INavigationAwareViewModel
    {
    }
}
