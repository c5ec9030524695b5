/*
 * Maintenance screen contract over the same offsite received search results. It adds commands to
 * filter, edit a pack's quantity and remove a pack.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    public interface ITransferMaintenanceViewModel : ISearchResultsViewModel<OffsiteReceivedFilterDTO, OffsiteReceivedDTO>
    {
        ICommand FilterCommand { get; }
        ICommand EditQuantityCommand { get; }
        ICommand RemovePackCommand { get; }
    }
}
