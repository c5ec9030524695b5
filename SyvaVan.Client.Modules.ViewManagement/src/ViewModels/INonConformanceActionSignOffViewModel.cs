/*
 * Navigation-aware view-model contract whose single added member is a command for signing off.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface INonConformanceActionSignOffViewModel : INavigationAwareViewModel
    {
        ICommand SignOffCommand { get; }
    }
}
