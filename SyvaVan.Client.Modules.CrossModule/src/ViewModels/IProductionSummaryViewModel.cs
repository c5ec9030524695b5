/*
 * Declares a navigation-aware production summary view model with a single refresh command.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels

{
    public interface IProductionSummaryViewModel : INavigationAwareViewModel
    {
        ICommand RefreshCommand { get; }
    }
}
