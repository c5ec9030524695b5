/*
 * Search-results view-model contract over active autoclave filter and header DTOs, adding a
 * FilterCommand for the view to bind.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IActiveAutoclavesViewModel :
        ISearchResultsViewModel<ActiveAutoclaveFilterDTO, ActiveAutoclaveHeaderDTO>
    {
        ICommand FilterCommand { get; }
    }
}
