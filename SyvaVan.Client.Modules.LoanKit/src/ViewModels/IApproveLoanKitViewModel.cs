/*
 * Search-results view model over packs, filtered by PackFilterDTO and listing PackHeaderDTO rows,
 * with add, duplicate, restore and filter commands for binding.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    public interface IApproveLoanKitViewModel : ISearchResultsViewModel<PackFilterDTO, PackHeaderDTO>
    {
        ICommand AddCommand { get; }
        ICommand DuplicateCommand { get; }
        ICommand RestoreCommand { get; }
        ICommand FilterCommand { get; }
    }
}
