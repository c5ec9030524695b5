/*
 * Navigation-aware view model contract that adds only a refresh command for the theatre group
 * summary.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    public interface ITheatreGroupSummaryViewModel : INavigationAwareViewModel
    {
        ICommand RefreshCommand { get; }
    }
}
