/*
 * Search-results view-model contract over decontamination filter and header DTOs, adding a
 * FilterCommand for the view to bind.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IDecontaminationManagementViewModel :
        ISearchResultsViewModel<DecontaminationFilterDTO, DecontaminationHeaderDTO>
    {
        ICommand FilterCommand { get; }
    }
}
