/*
 * Main transfer screen contract. It searches offsite received items with OffsiteReceivedFilterDTO
 * and adds commands for receive, transfer, return, quick find, filtering and adding items to store
 * locations.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    public interface ITransferMainViewModel : ISearchResultsViewModel<OffsiteReceivedFilterDTO, OffsiteReceivedDTO>
    {
        ICommand ReceiveCommand { get; }
        ICommand TransferCommand { get; }
        ICommand ReturnCommand { get; }
        ICommand QuickFindFilterCommand { get; }
        ICommand ClearQuickFilterCommand { get; }
        ICommand AddItemToStoreLocationCommand { get; }
        ICommand FilterCommand { get; }
        bool IsDefaultFilterSet { get; }
    }
}
